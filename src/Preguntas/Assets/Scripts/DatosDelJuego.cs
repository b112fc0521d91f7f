using UnityEngine;

public class DatosDelJuego : MonoBehaviour
{
    //DINERO
    public static float Gold;
    public static float Points;

    public static int precioGoldColores = 5;
    public static int precioPointsColores = 300;

    //ADS
    public static bool TieneAds;

    //TEXTURA
    public static int texNumber;//Numero de textura para saber el precio que cuestan
    public static bool[] bolaComprada;

    //SONIDO
    public static bool mute;

    //RATE
    public static int rateShow;
    public static int numGames;
    
    //Color
    public static Color colorPrimario;
    public static Color colorSecundario;
    public static bool[] coloresComprados;

}
