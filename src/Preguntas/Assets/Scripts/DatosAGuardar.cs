//Datos de DatosDelJuego tal y como se guardan en disco (JSON)
[System.Serializable]
public class DatosAGuardar
{
    //DINERO
    public float pointsEnDisco;
    public float goldEnDisco;

    //ADS
    public bool tieneAdsEnDisco;

    //TEXTURA
    public int texNumberEnDisco;
    /// <summary>
    /// Indexed by the texture number that texNumberEnDisco selects.
    /// </summary>
    public bool[] bolaCompradaEnDisco;

    //SONIDO
    public bool muteEnDisco;

    //RATE
    public int rateShowEnDisco;
    public int numGamesEnDisco;

    //Color (r, g, b, a)
    public float[] colorPrimarioEnDisco = new float[4];
    public float[] colorSecundarioEnDisco = new float[4];
    /// <summary>
    /// Indexed like the colour buttons Color00, Color01 and onward.
    /// </summary>
    public bool[] coloresCompradosEnDisco;
}
