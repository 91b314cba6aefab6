// Stand-in for the Chartboost ad service: it shows no ads, it prints what it was asked to do.
using System;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation { name = "Default" };
		string name;
		public override string ToString() => name;
	}

	public static class Chartboost
	{
		public static void cacheInPlay(CBLocation location) => Console.WriteLine("ad: in-play cached at " + location);
		public static void cacheInterstitial(CBLocation location) => Console.WriteLine("ad: interstitial cached at " + location);
		public static void showInterstitial(CBLocation location) => Console.WriteLine("ad: interstitial shown at " + location);
	}
}
