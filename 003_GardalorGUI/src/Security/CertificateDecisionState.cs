/*
 * Certificate decision states: waiting for a decision, accepted, or rejected.
 */
namespace Gardalor.GUI.Security
{
	internal enum CertificateDecisionState
	{
		WaitingForDecision,
		Accepted,
		Rejected
	}
}
