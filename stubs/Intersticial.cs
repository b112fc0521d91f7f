// Stand-in for the interstitial ad service (not the ad network): a request loads one ad; a show with an ad loaded
// logs that it was shown and uses it up; with none loaded it shows nothing.
using UnityEngine;

public class Intersticial
{
    public static Intersticial interticialInstance = new Intersticial();
    private bool anuncioCargado;

    public void RequestInterstitialAds()
    {
        anuncioCargado = true;
    }

    public void showInterstitialAd()
    {
        if (anuncioCargado)
        {
            Debug.Log("Anuncio intersticial mostrado");
            anuncioCargado = false;
        }
    }
}
