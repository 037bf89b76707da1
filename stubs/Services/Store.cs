// Stand-in for the in-app store (a plain purchase call with an answer through a callback; no game
// file names a store library, the game's Shop_Point calls this). Nothing is charged: every request
// is recorded and answered at once, unpaid unless a test called Host.StorePaysNext() first.
using System;
using StandIns;

public static class InAppStore
{
	public static void Purchase(int productIndex, Action<bool> onResult)
	{
		Host.Record("InAppStore.Purchase", productIndex);
		bool paid = Host.storePaysNext;
		Host.storePaysNext = false;
		onResult?.Invoke(paid);
	}
}

namespace StandIns
{
	public static partial class Host
	{
		internal static bool storePaysNext = false;

		// Test hook: the store's next answer (only that one) is paid.
		public static void StorePaysNext() { storePaysNext = true; }
	}
}
