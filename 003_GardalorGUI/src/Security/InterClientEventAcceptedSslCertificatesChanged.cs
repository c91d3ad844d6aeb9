/*
 * An event carrying the server SSL certificates that were rejected and those that were accepted,
 * marked serializable so it can pass between client processes.
 */
using System;
using System.Collections.Generic;
using Gardalor.Security;

namespace Gardalor.GUI.Security
{
	[Serializable]
    [GardalorSerializable]
	public class InterClientEventAcceptedSslCertificatesChanged : InterprocessEventBase
	{
		public readonly List<ServerSslCertificate> RejectedServerSslCertificates;
		public readonly List<ServerSslCertificate> AcceptedServerSslCertificates;

		public InterClientEventAcceptedSslCertificatesChanged(List<ServerSslCertificate> rejectedServerSslCertificates, List<ServerSslCertificate> acceptedServerSslCertificates)
		{
			// Keeps the caller's lists rather than copies; readonly fixes only the references, not
			// the lists' contents.
			RejectedServerSslCertificates = rejectedServerSslCertificates;
			AcceptedServerSslCertificates = acceptedServerSslCertificates;
		}
	}
}
