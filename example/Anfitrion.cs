// The host: it plays Unity's part, and no more. It builds the scene "Game" and the prefabs that the scripts
// look up (in place of Unity's scene file and assets), runs the frames, and turns clicks, keys and touches
// into input. It grants no Points, Gold or colour.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Iniciar builds everything and the other public methods drive it one frame at a time, so callers
/// must call Iniciar first. Estado reads the scene back as one line of text.
/// </summary>
public static class Anfitrion
{
    /// <summary>
    /// These are the colours of buttons Color04 and Color32. The tests expect the same values as
    /// the default primary and secondary colours, and expect colours 4 and 32 to start bought.
    /// </summary>
    static readonly Color primario = new Color(0.1686275f, 0.7960785f, 0.7960785f, 1);
    static readonly Color secundario = new Color(1, 0.2156863f, 0.2039216f, 1);

    public static void Iniciar()
    {
        // The resources must be registered before Escena runs, because Escena instantiates "Suelo"
        // by name. Registering "Game" makes a reload of that scene call Escena again. The final
        // frame lets the scripts act before anything is checked; the tests expect six floors and
        // loaded save data as soon as Iniciar returns.
        Engine.Reset();
        Resources.Register("SueloMat", new Material());
        Resources.Register("Suelo", PrefabSuelo());
        Resources.Register("Recogible", PrefabRecogible());
        SceneManager.Register("Game", Escena);
        Escena();
        Engine.Frame();
    }

    static GameObject PrefabSuelo()
    {
        // The tag "Suelo" is what Estado and the tests count floors by. The box is 15 long in z,
        // the length that Movimiento's 7.5 half-length assumes.
        var suelo = new GameObject("Suelo") { tag = "Suelo" };
        suelo.AddComponent<Movimiento>();
        suelo.AddComponent<BoxCollider>().size = new Vector3(6, 0.5f, 15);
        // Child order matters: child 0 is the sprite and child 1 is the particles, and the tests
        // reach them with GetChild(0) and GetChild(1).
        Hijo(suelo, "Sprite").AddComponent<SpriteRenderer>();
        Hijo(suelo, "Particulas").AddComponent<ParticleSystem>();
        return suelo;
    }

    static GameObject PrefabRecogible()
    {
        var recogible = new GameObject("Recogible");
        var caja = recogible.AddComponent<BoxCollider>();
        // A trigger box lets Recogible's OnTriggerEnter fire on contact without blocking the ball.
        caja.isTrigger = true;
        caja.size = new Vector3(1, 1, 1);
        recogible.AddComponent<Recogible>();
        return recogible;
    }

    static void Escena()
    {
        new GameObject("Main Camera");
        var escenario = new GameObject("Escenario");
        var sueloActual = UnityEngine.Object.Instantiate(Resources.Load("Suelo") as GameObject);
        sueloActual.name = "SueloActual";
        sueloActual.transform.SetParent(escenario.transform);
        sueloActual.transform.localPosition = new Vector3(0, -3, 0);
        var bola = new GameObject("Bola");
        // Bola sits at z = -2, which is the line Movimiento uses to decide that a floor is fully
        // behind the ball.
        bola.transform.position = new Vector3(0, -2, -2);
        bola.AddComponent<CharacterController>().radius = 0.5f;
        // The Jugar button enables this component; the tests expect it to be disabled until then.
        bola.AddComponent<Controles>();
        new GameObject("GuardarCargar").AddComponent<GuardarCargar>();
        new GameObject("EventSystem").AddComponent<EventSystem>();

        var canvas = new GameObject("Canvas");
        var menu = Hijo(canvas, "Menu");
        var partida = Hijo(canvas, "Partida");
        // Panel2 and Panel4 fill Canvas indices 2 and 4, so that TiendaBolas is at 3 and
        // TiendaColores is at 5. Estado checks indices 0, 3 and 5.
        Hijo(canvas, "Panel2");
        var bolas = Hijo(canvas, "TiendaBolas", false);
        Hijo(canvas, "Panel4");
        var panelColores = Hijo(canvas, "TiendaColores", false);

        // Titulo and the menu buttons carry the recolour tags. The tests expect Titulo's text and
        // Jugar's image to follow the primary colour.
        Hijo(menu, "Titulo").AddComponent<Text>().gameObject.tag = "CambiarColorTexto";
        Texto(menu, "points");
        Texto(menu, "gold");
        Boton(menu, "Jugar", () => { menu.SetActive(false); bola.GetComponent<Controles>().enabled = true; }).tag = "CambiarColorImagen";
        Boton(menu, "Colores", () => { menu.SetActive(false); panelColores.SetActive(true); }).tag = "CambiarColorImagen";
        // The lambda reads the static GuardarCargar.guardarCargar at click time; a method group
        // here would read it while the scene is being built.
        Boton(menu, "Borrar", () => GuardarCargar.guardarCargar.Delete()).tag = "CambiarColorImagen";
        Texto(partida, "Puntuacion").text = "0";

        Texto(bolas, "pointsTienda");
        Texto(bolas, "goldTienda");
        Texto(bolas, "priceGold");
        Texto(bolas, "pricePoints");
        var candadoBola = Hijo(bolas, "Candado");
        Hijo(candadoBola, "ImagenCandado", false).AddComponent<Image>();
        Hijo(candadoBola, "ComprarBola", false).AddComponent<Button>();

        var colores = panelColores.AddComponent<Colores>();
        for (int i = 0; i < colores.botonesColores.Length; i++)
        {
            // The "00" format gives two-digit names such as Color04. As an example of the colour,
            // i = 10 gives (10/51 ≈ 0.196, 0.804, 0.5, 1).
            var boton = Boton(panelColores, "Color" + i.ToString("00"), colores.SeleccionarColor);
            boton.GetComponent<Image>().color = i == 4 ? primario : i == 32 ? secundario : new Color(i / 51f, 1 - i / 51f, 0.5f, 1);
            // The outline marks the selected colour. The padlock image is child 0, which the
            // tests' Candado helper reads.
            boton.AddComponent<Outline>().enabled = false;
            Hijo(boton, "CandadoColor").AddComponent<Image>();
            colores.botonesColores[i] = boton;
        }
        Boton(panelColores, "Switch", colores.SwitchColor);
        Boton(panelColores, "Volver", colores.BackTienda);
        Boton(panelColores, "Tienda", colores.SwapStore);
        var candado = Hijo(panelColores, "Candado");
        Hijo(candado, "ImagenCandado", false).AddComponent<Image>();
        Boton(candado, "Comprar", colores.Buy, false);
        var compra = Hijo(panelColores, "BotonesCompra");
        Boton(compra, "Cancelar", colores.Cancel, false);
        Boton(compra, "ComprarOro", colores.BuyWithGold, false);
        Boton(compra, "ComprarPuntos", colores.BuyWithPoints, false);
        // ErrorBack stays active and only MensajeError starts hidden.
        Texto(Hijo(panelColores, "ErrorBack"), "MensajeError").gameObject.SetActive(false);
        // These names also exist under TiendaBolas. GameObject.Find skips inactive objects, so a
        // lookup reaches the copy in whichever shop is open.
        Texto(panelColores, "pointsTienda");
        Texto(panelColores, "goldTienda");
    }

    static GameObject Hijo(GameObject padre, string nombre, bool activo = true)
    {
        var hijo = new GameObject(nombre);
        hijo.transform.SetParent(padre.transform);
        // An inactive child hides itself and everything under it from GameObject.Find.
        hijo.SetActive(activo);
        return hijo;
    }

    static Text Texto(GameObject padre, string nombre) => Hijo(padre, nombre).AddComponent<Text>();

    // A button wired to its method, as Unity's inspector would.
    static GameObject Boton(GameObject padre, string nombre, UnityAction accion, bool activo = true)
    {
        var boton = Hijo(padre, nombre, activo);
        boton.AddComponent<Image>();
        // EventSystem.Click invokes this only when the Button is enabled and the object is active
        // in the hierarchy.
        boton.AddComponent<Button>().onClick.AddListener(accion);
        return boton;
    }

    public static void Pulsar(string nombre)
    {
        // An inactive or absent button gives Find null, which Click ignores. The frame runs either
        // way.
        EventSystem.current.Click(GameObject.Find(nombre));
        Engine.Frame();
    }

    public static void Tecla(KeyCode tecla)
    {
        Input.keysDown.Add(tecla);
        Engine.Frame();
    }

    public static void Tocar(float x)
    {
        // This is a single touch in phase Began at screen x. The tests tap at x = 100 and expect a
        // 90° turn of Escenario.
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(x, 0) } };
        Engine.Frame();
    }

    public static void Esperar(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
    }

    public static string Estado()
    {
        var q = GameObject.Find("Escenario").transform.rotation;
        // This assumes a rotation about z only, where the angle is 2·atan2(z, w). For Euler(0, 0,
        // 90), z = w ≈ 0.7071, giving 90 → 450 → 90. For -180, z = -1 and w = 0, giving -180 →
        // 180. Rounding happens before the modulo, so 359.6 becomes 360 and then 0.
        var angulo = Math.Round(2 * Math.Atan2(q.z, q.w) * 180 / Math.PI + 360) % 360;
        var canvas = GameObject.Find("Canvas").transform;
        // This is the first active panel among Menu, TiendaBolas and TiendaColores, judged by
        // activeSelf. During play none is active, which gives "ninguno".
        var panel = new[] { 0, 3, 5 }.Select(canvas.GetChild).FirstOrDefault(p => p.gameObject.activeSelf)?.gameObject.name;
        return $"Puntuacion={GameObject.Find("Puntuacion").GetComponent<Text>().text} Points={DatosDelJuego.Points} Gold={DatosDelJuego.Gold}"
            + $" angulo={angulo} altura={GameObject.Find("Bola").transform.position.y:0.00}"
            + $" suelos={GameObject.FindGameObjectsWithTag("Suelo").Length} panel={panel ?? "ninguno"}";
    }
}
