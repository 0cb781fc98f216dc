// Stand-in for the AdBuddiz ad binding, an ad service that is not rebuilt: it prints what it is asked.
using System;

public static class AdBuddizBinding
{
	public static void SetAndroidPublisherKey(string key) => Console.WriteLine("ads: publisher key set");
	public static void CacheAds() => Console.WriteLine("ads: caching ads");
	public static void ShowAd() => Console.WriteLine("ads: an ad was shown");
}
