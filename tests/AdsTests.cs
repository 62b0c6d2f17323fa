/*
 * Covers rewarded ads through AdManagerScript and AdController and the connection check that gates
 * them. Connect starts a loopback TCP server that answers every request with an empty 200 and
 * points http_proxy at it, so the check's requests succeed; LoadConnected then steps frames until
 * NetWorkCheck reports a connection. The proxy variable and the static FailToLoad flags are
 * process-wide, so Dispose puts them back after each test and later tests start from the same
 * state.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using AppAdvisory.Ads;
using com.ootii.Messages;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

/// <summary>Rewarded ads through AdManagerScript and AdController, and the connection check.</summary>
public class AdsTests : IDisposable
{
	/// <summary>
	/// Read when the instance is built; xUnit builds one instance per test, so Dispose restores
	/// whatever value was there before this test changed it.
	/// </summary>
	readonly string proxy = Environment.GetEnvironmentVariable("http_proxy");
	TcpListener server;

	public void Dispose()
	{
		// Null when the test never called Connect.
		server?.Stop();
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		RewardBasedVideoAd.FailToLoad = false;
		AdsManager.FailToLoad = false;
	}

	// "Connected": the connection check's requests go to a local server that answers 200 to anything.
	void Connect()
	{
		// Port 0 lets the system pick a free port; LocalEndpoint then holds the real address and
		// port, which go into the proxy URL.
		server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://" + server.LocalEndpoint);
		Task.Run(async () =>
		{
			while (true)
				using (TcpClient c = await server.AcceptTcpClientAsync())
				{
					NetworkStream s = c.GetStream();
					// One read takes the request and throws it away, since the reply is the same
					// for anything; Content-Length 0 and Connection: close let the client finish
					// without waiting for a body.
					await s.ReadAsync(new byte[4096]);
					await s.WriteAsync(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
				}
		});
	}

	static AdManagerScript LoadConnected()
	{
		TestWorld.Load();
		NetWorkCheck check = TestWorld.Find<NetWorkCheck>("Options");
		// Up to 300 rounds of a 10 ms sleep and one frame, so the check has about three seconds of
		// wall time before the assertion fails.
		for (int i = 0; i < 300 && !check.networkState; i++) { Thread.Sleep(10); Host.Frame(); }
		Assert.True(check.networkState);
		return TestWorld.Find<AdManagerScript>("Managers/AdManager");
	}

	[Fact]
	public void WatchingTheOfflineAdPaysTwiceTheAmount()
	{
		Connect();
		AdManagerScript ads = LoadConnected();
		GameManager game = TestWorld.Find<GameManager>("Managers/GameManager");
		MoneyManager money = TestWorld.Find<MoneyManager>("Managers/MoneyManager");
		// With a delay of 0 the message reaches its listeners before SendMessage returns; the
		// first value, 500, is what the claim below doubles to 1000.
		MessageDispatcher.SendMessage(this, "OnCheckReward", new double[] { 500, 3600 }, 0);
		double before = money.totalMoney;

		ads.OnWatchAd("offline");
		Host.Advance(2);
		Assert.True(game.popupDoubleErning.activeSelf);
		game.OnClaimDoubleEarningOffline();
		Assert.Equal(before + 1000, money.totalMoney);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WithNoConnectionNotConnectedShowsAndNoAdPlays()
	{
		// No server is started here, so the check's requests through this proxy fail.
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		TestWorld.Load();
		AdManagerScript ads = TestWorld.Find<AdManagerScript>("Managers/AdManager");
		// Gives the check a second to fail before an ad is asked for.
		Host.Advance(1);

		ads.OnWatchAd("offline");
		Host.Advance(2);
		Assert.Equal("Not Connected", ads.Tittle_text[0].text);
		Assert.True(ads.NoAdsAvailable_LandScape.activeSelf);
		Assert.False(TestWorld.Find<GameManager>("Managers/GameManager").popupDoubleErning.activeSelf);
	}

	[Fact]
	public void WithNoAdReadyNoAdsAvailableShows()
	{
		RewardBasedVideoAd.FailToLoad = true;
		AdsManager.FailToLoad = true;
		Connect();
		AdManagerScript ads = LoadConnected();

		ads.OnWatchAd("offline");
		// Checked with no time advanced: the message is set inside OnWatchAd itself.
		Assert.Equal("No Ads Available!", ads.Tittle_text[0].text);
		Assert.True(ads.NoAdsAvailable_PorTrait.activeSelf);
	}

	// A failed load is asked for again 10 s later, not at once.
	[Fact]
	public void AnAdThatFailsToLoadIsAskedForAgain()
	{
		RewardBasedVideoAd.FailToLoad = true;
		AdsManager.FailToLoad = true;
		TestWorld.Load();
		// Only the first load fails; cleared afterwards so the retry can succeed.
		RewardBasedVideoAd.FailToLoad = false;
		AdController ads = TestWorld.Find<AdController>("GameTimer");
		Host.Advance(9);
		Assert.False(ads.OnCheckAds());
		Host.Advance(1.5f);
		Assert.True(ads.OnCheckAds());
	}
}
