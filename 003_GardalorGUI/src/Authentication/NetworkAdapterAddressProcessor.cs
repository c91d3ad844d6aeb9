/*
 * Flattens all adapters' addresses into one string list, dropping IPv6 whenever any IPv4 address
 * exists, bracketing the remaining IPv6, skipping loopbacks, and sorting 192.168 addresses first.
 * A null adapter list yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Net;
using System.Net.Sockets;

namespace Gardalor.GUI.Authentication
{
	public static class NetworkAdapterAddressProcessor
	{
		public static List<string> GetSortedAddresses(List<NetworkAdapterInfo> networkAdapters)
		{
			if (networkAdapters == null)
				return null;

			// Checked across every adapter first, so one IPv4 address anywhere suppresses all IPv6
			// results.
			var anyIpV4Address = networkAdapters.Any(networkAdapterInfo =>
				networkAdapterInfo.IpAddresses.Any(address =>	IPAddress.Parse(address).AddressFamily == AddressFamily.InterNetwork));

			var allAdapterAddresses = networkAdapters.SelectMany(networkAdapterInfo => networkAdapterInfo.IpAddresses);
			var addresses = new List<string>();
			foreach (var address in allAdapterAddresses)
			{
				var isIpV6Address = address.IsValidIpV6Address();

				if (anyIpV4Address && isIpV6Address)
					continue;

				var resultAddress = address;

				// Bracketing happens before the loopback check, which therefore sees the bracketed
				// form.
				if (isIpV6Address)
					resultAddress = $"[{address}]";

				if (resultAddress.IsLoopbackAddress())
					continue;
			
				addresses.Add(resultAddress);
			}

			addresses.Sort(AddressComparerLocalFirst);
			return addresses;
		}

		static int AddressComparerLocalFirst(string address1, string address2)
		{
			var address1IsLocal = IsLocalAddress(address1);
			var address2IsLocal = IsLocalAddress(address2);
			if (address1IsLocal != address2IsLocal)
				return address2IsLocal ? 1 : -1;

			return string.Compare(address1, address2, StringComparison.InvariantCulture);
		}

		static bool IsLocalAddress(string address1) => address1.StartsWith("192.168", StringComparison.InvariantCultureIgnoreCase);
	}
}
