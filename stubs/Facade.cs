// Stand-in for the ads SDK: an ad service is not rebuilt. Each call prints one line "ad: ..."
// saying what it was asked for; nothing is fetched.
using UnityEngine;

public enum AD_MODE { BANNER_AD, INTERSTITIAL_AD }
public enum AD_POS { BOTTOM_CENTER, PAUSE, PASS_LEVEL, CUSTOM }

public class Facade
{
    public static readonly Facade Instance = new Facade();

    static void Say(string what) { Engine.Out.WriteLine("ad: " + what); }

    public void Init() { Say("init"); }
    public void ShowAd(AD_MODE mode, AD_POS pos) { Say(mode + " at " + pos); }
    public void CloseBanner() { Say("close banner"); }
    public void ShowMoreGame(bool show) { Say("more games"); }
    public void GotoGooglePlay() { Say("store page"); }
    public void Share(bool withImage) { Say("share"); }
    public void OnQuit() { Say("quit"); Application.Quit(); }
}
