/*
 * The tests play the game through Anfitrion with xUnit. Each test gets a new temporary folder as
 * PERSISTENT_DATA_PATH, a captured console, a fixed random seed and reset static singletons. It
 * then builds the scene with Anfitrion.Iniciar and acts through Pulsar, Tecla, Tocar and Esperar.
 * A save file is written before Iniciar to set what loading finds, or read afterwards to check
 * what was saved. Parallel runs are disabled for the assembly, because the game keeps its state in
 * statics and the console is redirected process-wide.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game's jobs through the scene of example/, as the host runs it.
public class JuegoTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance per test, so each test gets its own folder and a fresh reset in
    /// the constructor. Dispose then deletes the folder recursively.
    /// </summary>
    readonly string carpeta = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter salida = new StringWriter();
    string Archivo => Path.Combine(carpeta, "datosGuardados.dat");

    public JuegoTests()
    {
        // The checks on Archivo, such as its absence after Borrar, rely on the game saving inside
        // this folder.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", carpeta);
        // The interstitial's Debug.Log ends up in salida, which is how the ad tests see whether an
        // ad was shown.
        Console.SetOut(salida);
        UnityEngine.Random.InitState(3);
        // Static singletons outlive a test, so they are cleared or replaced before each scene is
        // built. Speed 0 keeps the floors still until play starts.
        GuardarCargar.guardarCargar = null;
        Controles.controlesClass = new Controles();
        Colores.colores = new Colores();
        Intersticial.interticialInstance = new Intersticial();
        Movimiento.speed = 0;
    }

    public void Dispose() => Directory.Delete(carpeta, true);

    static GameObject Buscar(string nombre) => GameObject.Find(nombre);
    static bool Activo(string nombre) => Buscar(nombre) != null;
    static Color ColorDe(string boton) => Buscar(boton).GetComponent<Image>().color;
    /// <summary>
    /// Child 0 is the CandadoColor image that Escena adds to each colour button.
    /// </summary>
    static bool Candado(string boton) => Buscar(boton).transform.GetChild(0).gameObject.activeSelf;
    static bool Contorno(string boton) => Buscar(boton).GetComponent<Outline>().enabled;
    static int Suelos() => GameObject.FindGameObjectsWithTag("Suelo").Length;

    /// <summary>
    /// This builds a save that matches the defaults apart from points and gold: ball 1 and colours
    /// 4 and 32 are bought, and the colours equal Anfitrion's primario and secundario. The arrays
    /// have 5 balls and 52 colours.
    /// </summary>
    static DatosAGuardar Partida(float points, float gold)
    {
        var datos = new DatosAGuardar
        {
            pointsEnDisco = points, goldEnDisco = gold, texNumberEnDisco = 1, bolaCompradaEnDisco = new bool[5],
            rateShowEnDisco = 20, colorPrimarioEnDisco = new[] { 0.1686275f, 0.7960785f, 0.7960785f, 1 },
            colorSecundarioEnDisco = new[] { 1, 0.2156863f, 0.2039216f, 1 }, coloresCompradosEnDisco = new bool[52],
        };
        datos.bolaCompradaEnDisco[1] = datos.coloresCompradosEnDisco[4] = datos.coloresCompradosEnDisco[32] = true;
        return datos;
    }

    void Escribir(DatosAGuardar datos) => File.WriteAllText(Archivo, JsonUtility.ToJson(datos));

    // Runs frames until the scene "Game" has been loaded again.
    static void HastaFinDePartida()
    {
        // Reloading "Game" builds a new Bola, so a changed reference marks the end of the game.
        // The 400-frame cap keeps a game that never ends from hanging, and NotSame then fails.
        var bola = Buscar("Bola");
        for (int i = 0; i < 400 && Buscar("Bola") == bola; i++)
        {
            Anfitrion.Esperar(1);
        }
        Assert.NotSame(bola, Buscar("Bola"));
    }

    [Fact]
    public void Inicio_carga_los_valores_por_defecto_pone_cinco_suelos_y_los_colores()
    {
        Anfitrion.Iniciar();

        Assert.True(DatosDelJuego.TieneAds && DatosDelJuego.coloresComprados[4] && DatosDelJuego.coloresComprados[32]);
        // The six floors are SueloActual at z 0 and five more spaced by the floor length of 15,
        // which the Skip(1) check covers.
        Assert.Equal(6, Suelos());
        Assert.Equal(new[] { 15f, 30f, 45f, 60f, 75f },
            GameObject.FindGameObjectsWithTag("Suelo").Skip(1).Select(s => s.transform.position.z));
        Assert.True((Resources.Load("SueloMat") as Material).color == DatosDelJuego.colorPrimario);
        Assert.True(ColorDe("Jugar") == DatosDelJuego.colorPrimario);
        var secundario = DatosDelJuego.colorSecundario;
        // The sprite takes the secondary colour at half alpha, for example (1, 0.216, 0.204, 0.5).
        Assert.True(Buscar("SueloActual").transform.GetChild(0).GetComponent<SpriteRenderer>().color == new Color(secundario.r, secundario.g, secundario.b, 0.5f));
        Assert.False(Buscar("Bola").GetComponent<Controles>().enabled);
    }

    [Fact]
    public void Jugar_salta_gira_con_un_toque_y_acelera()
    {
        Anfitrion.Iniciar();
        Anfitrion.Pulsar("Jugar");
        Anfitrion.Tecla(KeyCode.Space);
        Anfitrion.Esperar(4);
        // The ball starts at y = -2, so rising above -1.5 within four frames shows a jump.
        Assert.True(Buscar("Bola").transform.position.y > -1.5f);

        Anfitrion.Tocar(100);
        Anfitrion.Esperar(30);

        Assert.True(Buscar("Escenario").transform.rotation == Quaternion.Euler(0, 0, 90));
        Assert.True(Buscar("Bola").GetComponent<Controles>().speed > 20.0f);
    }

    [Fact]
    public void Los_suelos_avanzan_y_el_que_queda_atras_deja_paso_a_otro_y_a_un_recogible()
    {
        Anfitrion.Iniciar();
        Anfitrion.Pulsar("Jugar");
        Anfitrion.Esperar(30);

        // After 30 frames SueloActual has passed z < -9.5 and was destroyed. A new floor past 75
        // and a collectible took its place, so the count stays at six.
        Assert.False(Activo("SueloActual"));
        Assert.Equal(6, Suelos());
        Assert.True(GameObject.FindGameObjectsWithTag("Suelo").Max(s => s.transform.position.z) > 75);
        Assert.True(Activo("Recogible(Clone)"));
    }

    [Fact]
    public void Recoger_suma_a_la_puntuacion_y_el_recogible_desaparece()
    {
        Anfitrion.Iniciar();
        var recogible = UnityEngine.Object.Instantiate(Resources.Load("Recogible") as GameObject);
        // The collectible is placed in front of the ball (z 3 against -2) and parented to the
        // floor, so it moves toward the ball. Instantiate names it "Recogible(Clone)", and
        // touching it adds 10.
        recogible.transform.position = new Vector3(0, -2, 3);
        recogible.transform.SetParent(Buscar("SueloActual").transform);
        Anfitrion.Pulsar("Jugar");
        Anfitrion.Esperar(20);

        Assert.Equal("10", Buscar("Puntuacion").GetComponent<Text>().text);
        Assert.False(Activo("Recogible(Clone)"));
    }

    [Fact]
    public void Fin_de_partida_suma_los_puntos_guarda_muestra_el_anuncio_y_vuelve_a_cargar()
    {
        Anfitrion.Iniciar();
        Anfitrion.Pulsar("Jugar");
        Controles.controlesClass.SumarPuntuacion(30);
        // Ads are on by default, so the end of the game should add the 30 points to Points, save
        // them and log the ad. One more frame lets the reloaded scene show Menu and six floors.
        HastaFinDePartida();

        Assert.Equal(30, DatosDelJuego.Points);
        Assert.Equal(30, JsonUtility.FromJson<DatosAGuardar>(File.ReadAllText(Archivo)).pointsEnDisco);
        Assert.Contains("Anuncio intersticial mostrado", salida.ToString());
        Anfitrion.Esperar(1);
        Assert.True(Activo("Menu") && Suelos() == 6);
    }

    [Fact]
    public void Guardar_cargar_y_borrar()
    {
        Anfitrion.Iniciar();
        DatosDelJuego.Points = 50;
        GuardarCargar.guardarCargar.Guardar();
        DatosDelJuego.Points = 0;
        GuardarCargar.guardarCargar.Cargar();
        Assert.Equal(50, DatosDelJuego.Points);

        // Borrar should both delete the file and reset Points in memory.
        Anfitrion.Pulsar("Borrar");

        Assert.False(File.Exists(Archivo));
        Assert.Equal(0, DatosDelJuego.Points);
    }

    [Fact]
    public void Una_partida_guardada_vuelve_campo_a_campo_y_una_que_no_es_JSON_da_los_valores_por_defecto()
    {
        // Every field differs from its default, so a field that is loaded wrongly or swapped shows
        // up. Text that is not JSON must then bring back the defaults.
        var datos = Partida(120, 7);
        datos.tieneAdsEnDisco = true;
        datos.texNumberEnDisco = 2;
        datos.muteEnDisco = true;
        datos.rateShowEnDisco = 5;
        datos.numGamesEnDisco = 9;
        datos.colorPrimarioEnDisco = new[] { 0.1f, 0.2f, 0.3f, 1 };
        datos.colorSecundarioEnDisco = new[] { 0.4f, 0.5f, 0.6f, 1 };
        datos.coloresCompradosEnDisco[10] = true;
        Escribir(datos);
        Anfitrion.Iniciar();

        Assert.Equal((120f, 7f, true, 2, true, 5, 9), (DatosDelJuego.Points, DatosDelJuego.Gold, DatosDelJuego.TieneAds,
            DatosDelJuego.texNumber, DatosDelJuego.mute, DatosDelJuego.rateShow, DatosDelJuego.numGames));
        Assert.True(DatosDelJuego.colorPrimario == new Color(0.1f, 0.2f, 0.3f, 1) && DatosDelJuego.colorSecundario == new Color(0.4f, 0.5f, 0.6f, 1));
        Assert.Equal(datos.coloresCompradosEnDisco, DatosDelJuego.coloresComprados);
        Assert.Equal(datos.bolaCompradaEnDisco, DatosDelJuego.bolaComprada);

        File.WriteAllText(Archivo, "esto no es JSON");
        GuardarCargar.guardarCargar.Cargar();
        Assert.Equal((0f, 1, false), (DatosDelJuego.Points, DatosDelJuego.texNumber, DatosDelJuego.coloresComprados[10]));
        Assert.True(DatosDelJuego.colorPrimario == new Color(0.1686275f, 0.7960785f, 0.7960785f, 1));
    }

    [Fact]
    public void Abrir_la_tienda_de_colores_marca_el_primario_y_bloquea_los_no_comprados()
    {
        Anfitrion.Iniciar();
        Anfitrion.Pulsar("Colores");

        Assert.True(Activo("TiendaColores") && !Activo("Menu"));
        Assert.True(Contorno("Color04") && !Contorno("Color32"));
        // Colour 0 is not bought by default, so it keeps its padlock.
        Assert.True(Candado("Color00") && !Candado("Color04") && !Candado("Color32"));
    }

    [Fact]
    public void El_switch_gira_y_pasa_el_contorno_al_secundario()
    {
        Anfitrion.Iniciar();
        Anfitrion.Pulsar("Colores");
        Anfitrion.Pulsar("Switch");

        Assert.True(Buscar("Switch").transform.rotation == Quaternion.Euler(0, 0, 180));
        Assert.True(!Contorno("Color04") && Contorno("Color32"));
    }

    [Fact]
    public void Elegir_colores_cambia_suelos_imagenes_y_particulas_y_muestra_el_candado()
    {
        Anfitrion.Iniciar();
        Anfitrion.Pulsar("Colores");
        // Color10 is picked while the primary is selected. Being unbought, it shows the Comprar
        // button.
        Anfitrion.Pulsar("Color10");

        var primario = ColorDe("Color10");
        Assert.True((Resources.Load("SueloMat") as Material).color == primario);
        Assert.True(Buscar("Canvas").transform.GetChild(0).GetChild(0).GetComponent<Text>().color == primario);
        var particulas = Buscar("SueloActual").transform.GetChild(1).GetComponent<ParticleSystem>().main.startColor;
        Assert.True(particulas.colorKeys[0].color == primario && particulas.mode == GradientMode.Fixed);
        Assert.True(Activo("Comprar"));

        Anfitrion.Pulsar("Switch");
        Anfitrion.Pulsar("Color11");

        var secundario = ColorDe("Color11");
        Assert.All(GameObject.FindGameObjectsWithTag("Suelo"), s =>
            Assert.True(s.transform.GetChild(0).GetComponent<SpriteRenderer>().color == new Color(secundario.r, secundario.g, secundario.b, 0.5f)));
        // The prefab is also recoloured, so floors created later take the secondary colour in
        // gradient key 1.
        Assert.True((Resources.Load("Suelo") as GameObject).transform.GetChild(1).GetComponent<ParticleSystem>().main.startColor.colorKeys[1].color == secundario);
    }

    [Fact]
    public void Comprar_con_puntos_paga_desbloquea_guarda_y_oculta_los_botones()
    {
        Escribir(Partida(300, 0));
        Anfitrion.Iniciar();
        Anfitrion.Pulsar("Colores");
        Anfitrion.Pulsar("Color10");
        Anfitrion.Pulsar("Comprar");
        // With 0 gold the gold button is greyed out and disabled, while 300 points is enough.
        Assert.True(Activo("Cancelar") && !Buscar("ComprarOro").GetComponent<Button>().enabled && Buscar("ComprarPuntos").GetComponent<Button>().enabled);
        Assert.True(ColorDe("ComprarOro") == Color.gray);

        Anfitrion.Pulsar("ComprarPuntos");

        // Buying takes all 300 points, then saves the purchase and hides the purchase buttons.
        Assert.Equal(0, DatosDelJuego.Points);
        Assert.True(DatosDelJuego.coloresComprados[10] && !Candado("Color10") && !Activo("Comprar"));
        Assert.Equal("0", Buscar("pointsTienda").GetComponent<Text>().text);
        Assert.True(JsonUtility.FromJson<DatosAGuardar>(File.ReadAllText(Archivo)).coloresCompradosEnDisco[10]);
        Assert.False(Activo("Cancelar") || Activo("ComprarPuntos"));

        Anfitrion.Pulsar("Color11");
        Anfitrion.Pulsar("Comprar");
        Anfitrion.Pulsar("Cancelar");
        Assert.False(Activo("Cancelar") || Activo("ComprarOro"));
    }

    [Fact]
    public void Un_boton_de_compra_en_gris_no_hace_nada_y_el_oro_paga_su_precio()
    {
        Escribir(Partida(100, 5));
        Anfitrion.Iniciar();
        Anfitrion.Pulsar("Colores");
        Anfitrion.Pulsar("Color10");
        Anfitrion.Pulsar("Comprar");

        // The points button is disabled, and Click ignores disabled buttons, so nothing changes.
        Anfitrion.Pulsar("ComprarPuntos");
        Assert.True(DatosDelJuego.Points == 100 && !DatosDelJuego.coloresComprados[10] && Activo("ComprarPuntos"));

        Anfitrion.Pulsar("ComprarOro");
        // Gold pays 5 here, and the points stay untouched.
        Assert.True(DatosDelJuego.Gold == 0 && DatosDelJuego.Points == 100 && DatosDelJuego.coloresComprados[10]);
        Assert.Equal("0", Buscar("goldTienda").GetComponent<Text>().text);
    }

    [Fact]
    public void Salir_al_menu_o_a_la_tienda_de_bolas_con_los_colores_comprados()
    {
        Escribir(Partida(40, 3));
        Anfitrion.Iniciar();
        Anfitrion.Pulsar("Colores");
        Anfitrion.Pulsar("Volver");

        Assert.True(Activo("Menu") && !Activo("TiendaColores"));
        Assert.Equal(("40", "3"), (Buscar("points").GetComponent<Text>().text, Buscar("gold").GetComponent<Text>().text));
        // The file is deleted so that File.Exists below shows that going to the ball shop saves
        // again.
        File.Delete(Archivo);

        Anfitrion.Pulsar("Colores");
        Anfitrion.Pulsar("Tienda");

        // Ball 1 is selected and bought, so its padlock stays hidden.
        Assert.True(Activo("TiendaBolas") && !Activo("TiendaColores") && !Activo("ImagenCandado"));
        Assert.Equal(("40", "3"), (Buscar("pointsTienda").GetComponent<Text>().text, Buscar("goldTienda").GetComponent<Text>().text));
        Assert.True(File.Exists(Archivo));
    }

    [Fact]
    public void Volver_con_un_color_sin_comprar_muestra_ErrorBack_un_segundo_y_medio_y_la_tienda_sigue()
    {
        Anfitrion.Iniciar();
        Anfitrion.Pulsar("Colores");
        Anfitrion.Pulsar("Color10");
        Anfitrion.Pulsar("Volver");

        Assert.True(Activo("MensajeError") && Activo("TiendaColores") && !Activo("Menu"));
        // The message must still be up after 70 frames and gone by 75, while the shop stays open.
        Anfitrion.Esperar(70);
        Assert.True(Activo("MensajeError"));
        Anfitrion.Esperar(5);
        Assert.False(Activo("MensajeError"));
        Assert.True(Activo("TiendaColores"));
    }

    [Fact]
    public void La_tienda_de_bolas_muestra_el_candado_y_los_precios_de_una_bola_sin_comprar()
    {
        var datos = Partida(0, 0);
        // Ball 2 is not bought, so the shop should show its padlock and its prices.
        datos.texNumberEnDisco = 2;
        Escribir(datos);
        Anfitrion.Iniciar();
        Anfitrion.Pulsar("Colores");
        Anfitrion.Pulsar("Tienda");

        Assert.True(Activo("ImagenCandado") && Activo("ComprarBola"));
        Assert.Equal(("10", "500"), (Buscar("priceGold").GetComponent<Text>().text, Buscar("pricePoints").GetComponent<Text>().text));
    }

    [Fact]
    public void Sin_anuncios_el_fin_de_partida_no_muestra_el_intersticial()
    {
        Anfitrion.Iniciar();
        // This is set after Iniciar so that loading does not overwrite it.
        DatosDelJuego.TieneAds = false;
        Anfitrion.Pulsar("Jugar");
        HastaFinDePartida();

        Assert.DoesNotContain("Anuncio", salida.ToString());
    }

    [Fact]
    public void Un_segundo_giro_durante_el_primero_acaba_un_cuarto_de_vuelta_mas_alla()
    {
        Anfitrion.Iniciar();
        Anfitrion.Pulsar("Jugar");
        Anfitrion.Tecla(KeyCode.RightArrow);
        Anfitrion.Esperar(3);
        // The second turn starts three frames into the first and ends at -180. Each turn adds to
        // the target angle rather than to the current one.
        Anfitrion.Tecla(KeyCode.RightArrow);
        Anfitrion.Esperar(30);

        Assert.True(Buscar("Escenario").transform.rotation == Quaternion.Euler(0, 0, -180));
    }
}
