// Stand-in for Prime31 Etcetera for Android (EtceteraAndroid, global namespace as the game uses it):
// local notifications and the e-mail composer, both only recorded in Host.Calls.
using StandIns;

public static class EtceteraAndroid
{
	public static void scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
	{
		Host.Record("EtceteraAndroid.scheduleNotification", secondsFromNow, title, subtitle, tickerText, extraData);
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Host.Record("EtceteraAndroid.showEmailComposer", toAddress, subject, text, isHTML);
	}
}
