/*
 * Runs the color picker of the shop, where the player chooses a primary and a secondary color from
 * a fixed grid of buttons. Start marks the buttons that match the saved colors and shows a lock on
 * each color not yet bought. A switch decides whether a click changes the primary or the secondary
 * color; each pick is written to DatosDelJuego at once and pushed to the floor material, tagged UI
 * elements, floor sprites and particle gradients. Buying unlocks the selected color and saves, and
 * leaving the panel is blocked until both chosen colors are owned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Colores : MonoBehaviour
{
    /// <summary>
    /// Static instance, so other classes can reach the recoloring methods without holding the scene
    /// component; it is a separate object from the one placed in the scene, so its selection fields
    /// are not the scene's.
    /// </summary>
    public static Colores colores = new Colores();

    //Referencia al switch
    GameObject switchObj;

    //Outlines de los botones elegidos
    GameObject primaryButton;
    GameObject secondaryButton;
    GameObject candado;

    GameObject Canvas;

    //Referencia a todos los botones
    public GameObject[] botonesColores = new GameObject[52];

    /// <summary>
    /// Holds either "primario" or "secundario"; it decides which color the next click, outline,
    /// purchase or lock check applies to, and it starts on primary.
    /// </summary>
    private string switchPosition = "primario";

    // Start is called before the first frame update
    void Start()
    {
        // Cached because BackTienda and SwapStore switch panels by child index 0, 3 and 5 of this
        // canvas.
        Canvas = GameObject.Find("Canvas");
        //Eleccion de botones por defecto
        for (int i = 0; i < botonesColores.Length; i++)
        {
            // Colors are compared exactly; if several buttons match, the last one wins, and if
            // none match, the field stays null.
            if (DatosDelJuego.colorPrimario == botonesColores[i].GetComponent<Image>().color)
            {
                primaryButton = botonesColores[i];
                // Only the primary outline is lit at start, because the switch begins on
                // "primario".
                primaryButton.GetComponent<Outline>().enabled = true;
            }
        }

        for (int i = 0; i < botonesColores.Length; i++)
        {
            // The secondary button is remembered but not outlined until SwitchColor moves the
            // switch to it.
            if (DatosDelJuego.colorSecundario == botonesColores[i].GetComponent<Image>().color)
            {
                secondaryButton = botonesColores[i];
            }
        }

        //Activacion-desactivacion del candado con respecto a si estan comprados o no
        for (int i = 0; i < botonesColores.Length; i++)
        {
            // coloresComprados is indexed in step with botonesColores, so it must have at least as
            // many entries as there are buttons.
            if (DatosDelJuego.coloresComprados[i])
            {
                // Child 0 of every color button is its lock overlay; whether it is active is how
                // the rest of this class tells an owned color from an unowned one.
                botonesColores[i].transform.GetChild(0).gameObject.SetActive(false);
            }
            else //Si no, activar el candado del boton
            {
                botonesColores[i].transform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    public void SwitchColor()
    {
        // Looked up by name on each call, so the scene must contain an object named "Switch".
        switchObj = GameObject.Find("Switch");
        //Si el switch esta en primario, cambia a secundario
        if (switchPosition == "primario")
        {
            switchPosition = "secundario";
            // The switch graphic turns 180 degrees on z to point at secondary, and back to 0 for
            // primary.
            switchObj.transform.eulerAngles = new Vector3(0, 0, 180);

            // The outline follows the switch, so only the button of the color being edited is
            // highlighted.
            primaryButton.GetComponent<Outline>().enabled = false;
            secondaryButton.GetComponent<Outline>().enabled = true;
        }
        //Si esta en secundario, cambia a primario
        else
        {
            switchPosition = "primario";
            switchObj.transform.eulerAngles = new Vector3(0, 0, 0);

            secondaryButton.GetComponent<Outline>().enabled = false;
            primaryButton.GetComponent<Outline>().enabled = true;
        }
    }

    public void SeleccionarColor()
    {
        //Si el switch esta en primario, se cambia el color primario, si no, el secundario
        if (switchPosition == "primario")
        {
            primaryButton.GetComponent<Outline>().enabled = false;
            // currentSelectedGameObject is the color button just clicked, so this method is meant
            // as each button's click handler; the old outline is turned off before the reference
            // is replaced.
            primaryButton = EventSystem.current.currentSelectedGameObject;
            primaryButton.GetComponent<Outline>().enabled = true;
            // The color is stored even when it is locked; BackTienda and SwapStore later refuse to
            // leave until it is bought.
            DatosDelJuego.colorPrimario = primaryButton.GetComponent<Image>().color;

            // Applies the new color to the scene before the lock state is refreshed.
            CambiarColorPrimario();
            //Para que aparezca el candado si no se habia comprado con anterioridad, y desaparezca si se ha comprado
            if (!primaryButton.transform.GetChild(0).gameObject.activeSelf)
            {
                candado = GameObject.Find("Candado");
                for (int ch = 0; ch < candado.transform.childCount; ch++)
                {
                    candado.transform.GetChild(ch).gameObject.SetActive(false);
                }
            }
            else
            {
                candado = GameObject.Find("Candado");
                for (int ch = 0; ch < candado.transform.childCount; ch++)
                {
                    candado.transform.GetChild(ch).gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // Same steps as the primary branch, applied to the secondary selection and color.
            secondaryButton.GetComponent<Outline>().enabled = false;
            secondaryButton = EventSystem.current.currentSelectedGameObject;
            secondaryButton.GetComponent<Outline>().enabled = true;
            DatosDelJuego.colorSecundario = secondaryButton.GetComponent<Image>().color;

            CambiarColorSecundario();
            //Para que aparezca el candado si no se habia comprado con anterioridad, y desaparezca si se ha comprado
            if (!secondaryButton.transform.GetChild(0).gameObject.activeSelf)
            {
                candado = GameObject.Find("Candado");
                for (int ch = 0; ch < candado.transform.childCount; ch++)
                {
                    candado.transform.GetChild(ch).gameObject.SetActive(false);
                }
            }
            else
            {
                candado = GameObject.Find("Candado");
                for (int ch = 0; ch < candado.transform.childCount; ch++)
                {
                    candado.transform.GetChild(ch).gameObject.SetActive(true);
                }
            }
        }
    }

    public void CambiarColorPrimario()
    {
        // A material loaded from Resources is the shared asset, so setting its color changes every
        // renderer that uses it.
        Material loadSuelo = Resources.Load("SueloMat") as Material;
        loadSuelo.color = DatosDelJuego.colorPrimario;
        loadSuelo.SetColor("_EmisColor", DatosDelJuego.colorPrimario);

        //Cambiar el color de todos los elementos que tienen elcolor primario
        GameObject[] prefabs = Resources.FindObjectsOfTypeAll (typeof (GameObject)) as GameObject[];
        // FindObjectsOfTypeAll also returns inactive objects and prefab assets, so hidden panels
        // and prefabs with these tags are recolored as well.
        for (int i = 0; i < prefabs.Length; i++)
        {
            if (prefabs[i].tag == "CambiarColorImagen")
            {
                // Objects with this tag are expected to carry an Image, and those with
                // "CambiarColorTexto" a Text.
                prefabs[i].GetComponent<Image>().color = DatosDelJuego.colorPrimario;
            }
            
        }

        for (int i = 0; i < prefabs.Length; i++)
        {
            if (prefabs[i].tag == "CambiarColorTexto")
            {
                prefabs[i].GetComponent<Text>().color = DatosDelJuego.colorPrimario;
            }
        }
        // The particles use both colors, so they are rebuilt after either color changes.
        CambiarColorParticulas();
    }

    public void CambiarColorSecundario()
    {
        //Cargar el suelo y cambiar su color al secundario
        GameObject loadSuelo = Resources.Load("Suelo") as GameObject;
        // Child 0 of the floor prefab holds the sprite; editing the prefab affects floors created
        // later.
        SpriteRenderer renderer =  loadSuelo.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
        // Only the alpha is replaced; for example, a secondary color of (1, 0, 0, 1) becomes (1,
        // 0, 0, 0.5), a half-transparent red.
        renderer.color = new Color(DatosDelJuego.colorSecundario.r,DatosDelJuego.colorSecundario.g,DatosDelJuego.colorSecundario.b,0.5f);

        //Cambiar todos los suelos creados
        GameObject[] suelos = GameObject.FindGameObjectsWithTag("Suelo");
        // FindGameObjectsWithTag returns only active objects, so this loop updates the floors
        // already in the scene while the prefab change above covers new ones.
        for (int i = 0; i < suelos.Length; i++)
        {
            SpriteRenderer prefabRenderer =  suelos[i].transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
            prefabRenderer.color = new Color(DatosDelJuego.colorSecundario.r,DatosDelJuego.colorSecundario.g,DatosDelJuego.colorSecundario.b,0.5f);
        }
        CambiarColorParticulas();
    }

    private void CambiarColorParticulas()
    {
        Gradient gradient = new Gradient();

        GradientColorKey[] gck;
        GradientAlphaKey[] gak;

        // Two color keys split the gradient: in Fixed mode each key's color holds up to its time,
        // so t from 0 to 0.5 gives the primary color and t above 0.5 gives the secondary, with no
        // blending.
        gck = new GradientColorKey[2];
        
        gck[0].color=DatosDelJuego.colorPrimario;
        gck[0].time=0.5f;

        gck[1].color=DatosDelJuego.colorSecundario;
        gck[1].time=1f;

        // A single alpha key at 1 keeps the gradient fully opaque across its range.
        gak = new GradientAlphaKey[1];

        gak[0].alpha=1f;
        gak[0].time=0.0f;

        gradient.SetKeys(gck, gak);

        //Cambiar mode del gradiente a fijo (sin mezcla entre los dos colores)
        gradient.mode = GradientMode.Fixed;
        
        GameObject loadSuelo = Resources.Load("Suelo") as GameObject;
        // Child 1 of the floor prefab is its particle system; the prefab is changed first so
        // floors spawned later inherit the gradient.
        ParticleSystem loadParticles = loadSuelo.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>();
        ParticleSystem.MainModule loadParticlesMain = loadParticles.main;
        // MainModule is a struct, but its setters write through to the particle system, so
        // assigning through the local copy takes effect.
        loadParticlesMain.startColor = gradient;

        GameObject[] suelos = GameObject.FindGameObjectsWithTag("Suelo");

        for (int i = 0; i < suelos.Length; i++)
        {
            ParticleSystem particulas =  suelos[i].transform.GetChild(1).gameObject.GetComponent<ParticleSystem>();
            ParticleSystem.MainModule prefabParticlesMain = particulas.main;
            prefabParticlesMain.startColor = gradient;
            suelos[i].transform.GetChild(1).gameObject.SetActive(false);
            suelos[i].transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    public void Buy()
    {
        // Child 1 of "BotonesCompra" is the gold buy button and child 2 the points button; all
        // children are shown first, then each buy button is disabled and greyed if its balance is
        // below the price.
        GameObject botonesCompra = GameObject.Find("BotonesCompra");
        for (int i = 0; i < botonesCompra.transform.childCount; i++)
        {
            botonesCompra.transform.GetChild(i).gameObject.SetActive(true);
        }

        // Example: with Gold 3 and a price of 5 the gold button turns grey and disabled; with
        // Points 300 and a price of 300 the comparison is false, so the points button stays
        // enabled.
        if (DatosDelJuego.Gold < DatosDelJuego.precioGoldColores)
        {
            botonesCompra.transform.GetChild(1).gameObject.GetComponent<Button>().enabled = false;
            botonesCompra.transform.GetChild(1).gameObject.GetComponent<Image>().color = Color.gray;
        }else
        {
            botonesCompra.transform.GetChild(1).gameObject.GetComponent<Button>().enabled = true;
            botonesCompra.transform.GetChild(1).gameObject.GetComponent<Image>().color = DatosDelJuego.colorPrimario;
        }

        if (DatosDelJuego.Points < DatosDelJuego.precioPointsColores)
        {
            botonesCompra.transform.GetChild(2).gameObject.GetComponent<Button>().enabled = false;
            botonesCompra.transform.GetChild(2).gameObject.GetComponent<Image>().color = Color.gray;
        }else
        {
            botonesCompra.transform.GetChild(2).gameObject.GetComponent<Button>().enabled = true;
            botonesCompra.transform.GetChild(2).gameObject.GetComponent<Image>().color = DatosDelJuego.colorPrimario;
        }
    }

    public void BuyWithPoints()
    {
        // There is no balance check here; Buy disables this button when Points is below the price.
        DatosDelJuego.Points -= DatosDelJuego.precioPointsColores;
        DatosDelJuego.bolaComprada[DatosDelJuego.texNumber] = true;
        // Unlocks whichever color the switch currently points at.
        ComprarColor();

        GameObject pointsTienda = GameObject.Find("pointsTienda");
        pointsTienda.GetComponent<Text>().text = DatosDelJuego.Points.ToString();

        // Saves only after the balance, the purchase flags and the label are updated, then closes
        // the buy popup.
        GuardarCargar.guardarCargar.Guardar();
        Cancel();
    }

    public void BuyWithGold()
    {
        DatosDelJuego.Gold -= DatosDelJuego.precioGoldColores;
        DatosDelJuego.bolaComprada[DatosDelJuego.texNumber] = true;
        ComprarColor();

        GameObject goldTienda = GameObject.Find("goldTienda");
        goldTienda.GetComponent<Text>().text = DatosDelJuego.Gold.ToString();

        GuardarCargar.guardarCargar.Guardar();
        Cancel();
    }

    public void Cancel()
    {
        // Hides the same children that Buy shows.
        GameObject botonesCompra = GameObject.Find("BotonesCompra");
            for (int i = 0; i < botonesCompra.transform.childCount; i++)
            {
                botonesCompra.transform.GetChild(i).gameObject.SetActive(false);
            }
    }

    private void ComprarColor()
    {
        if (switchPosition == "primario")
        {
            for (int i = 0; i < botonesColores.Length; i++)
            {
                // Buttons are matched by name, so names must be unique within botonesColores; the
                // flag is set at the same index so coloresComprados stays aligned with the
                // buttons.
                if (primaryButton.name == botonesColores[i].name)
                {
                    DatosDelJuego.coloresComprados[i] = true;
                    botonesColores[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < botonesColores.Length; i++)
            {
                if (secondaryButton.name == botonesColores[i].name)
                {
                    DatosDelJuego.coloresComprados[i] = true;
                    botonesColores[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }
        // The selected color is now owned, so the shop lock is hidden, as in SeleccionarColor.
        candado = GameObject.Find("Candado");
        for (int j = 0; j < candado.transform.childCount; j++)
        {
            candado.transform.GetChild(j).gameObject.SetActive(false);
        }
    }

    public void BackTienda()
    {
        //Solo deja volver al menu si los dos colores estan comprados
        if (!primaryButton.transform.GetChild(0).gameObject.activeSelf && !secondaryButton.transform.GetChild(0).gameObject.activeSelf)
        {
            // Shows canvas child 0 and hides child 5, the color panel, then moves the camera back
            // to x 0 and y 0 while keeping its z.
            Canvas.transform.GetChild(0).gameObject.SetActive(true);
            Canvas.transform.GetChild(5).gameObject.SetActive(false);

            GameObject mainCamera = GameObject.Find("Main Camera");
            mainCamera.transform.position = new Vector3(0, 0, mainCamera.transform.position.z);

            //Update del dinero al menu
            GameObject points = GameObject.Find("points");
            points.GetComponent<Text>().text = DatosDelJuego.Points.ToString();
            GameObject gold = GameObject.Find("gold");
            gold.GetComponent<Text>().text = DatosDelJuego.Gold.ToString();

            //Guardar juego
            GuardarCargar.guardarCargar.Guardar();
        }else//Si todavia quedan colores por comprar, dejar solo eleccion de esos
        {
            GameObject errorBack = GameObject.Find("ErrorBack");
            errorBack.transform.GetChild(0).gameObject.SetActive(true);
            // Invoke calls the method by its name string after 1.5 seconds, so renaming
            // CloseErrorBack would silently stop the error from closing.
            Invoke("CloseErrorBack", 1.5f);
        }
    }

    /// <summary>
    /// Hides the error message that BackTienda or SwapStore showed.
    /// </summary>
    private void CloseErrorBack()
    {
        GameObject errorBack = GameObject.Find("ErrorBack");
        errorBack.transform.GetChild(0).gameObject.SetActive(false);
    }

    public void SwapStore()
    {
        //Solo deja volver a la tienda si los dos colores estan comprados
        if (!primaryButton.transform.GetChild(0).gameObject.activeSelf && !secondaryButton.transform.GetChild(0).gameObject.activeSelf)
        {
            // Hides the color panel, shows canvas child 3, and moves the camera to x 1000, y -0.4,
            // where that view is placed.
            Canvas.transform.GetChild(5).gameObject.SetActive(false);
            Canvas.transform.GetChild(3).gameObject.SetActive(true);

            GameObject mainCamera = GameObject.Find("Main Camera");
            mainCamera.transform.position = new Vector3(1000, -0.4f, mainCamera.transform.position.z);

            //Update del dinero en la tienda
            GameObject pointsTienda = GameObject.Find("pointsTienda");
            pointsTienda.GetComponent<Text>().text = DatosDelJuego.Points.ToString();
            GameObject goldTienda = GameObject.Find("goldTienda");
            goldTienda.GetComponent<Text>().text = DatosDelJuego.Gold.ToString();

            //Activar o desactivar el candado de la tienda
            GameObject candado = GameObject.Find("Candado");
            // The shop lock here reflects whether the current ball texture is owned, not the
            // colors.
            if (DatosDelJuego.bolaComprada[DatosDelJuego.texNumber])
            {
                for (int i = 0; i < candado.transform.childCount; i++)
                {
                    candado.transform.GetChild(i).gameObject.SetActive(false);
                }
            }else
            {
                for (int i = 0; i < candado.transform.childCount; i++)
                {
                    candado.transform.GetChild(i).gameObject.SetActive(true);
                }

                //Cargar el precio de la textura que falta por comprar
                Tienda.precio = new PreciosBola("Bola" + DatosDelJuego.texNumber.ToString("00"));

                //Actualizar los precios de la tienda
                GameObject priceGold = GameObject.Find("priceGold");
                // Tienda.precio was just rebuilt for the key "Bola" plus texNumber padded to two
                // digits (for example, 7 gives "Bola07"); these labels show its translated gold
                // and points prices.
                priceGold.GetComponent<Text>().text = Tienda.precio.getTextoTraducido("precioGold");
                GameObject pricePoints = GameObject.Find("pricePoints");
                pricePoints.GetComponent<Text>().text = Tienda.precio.getTextoTraducido("precioPoints");
            }
            //Guardar juego
            GuardarCargar.guardarCargar.Guardar();
        }
        else//Si todavia quedan colores por comprar, dejar solo eleccion de esos
        {
            // Same refusal as in BackTienda: the error child is shown and closed after 1.5
            // seconds.
            GameObject errorBack = GameObject.Find("ErrorBack");
            errorBack.transform.GetChild(0).gameObject.SetActive(true);
            Invoke("CloseErrorBack", 1.5f);
        }
    }
}
