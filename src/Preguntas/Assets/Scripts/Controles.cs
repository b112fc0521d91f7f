using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/// <summary>
/// This is the ball controller. It handles gravity and jump through the CharacterController, turns
/// the Escenario 90 degrees on a tap or arrow key, and spawns floor pieces and pickups ahead.
/// </summary>
public class Controles : MonoBehaviour
{

    public static Controles controlesClass = new Controles();

    //Prefabs
    public static GameObject sueloPrefab;
    public static GameObject sueloActual;
    public static int puntuacionEnPartida;
    public static GameObject Escenario;

    private GameObject Bola;
    private GameObject nuevoSuelo;
    //Mitad de la pantalla
    float medioPantalla;
    //Physics
    public float gravity = 14.0f;
    public float jumpForce = 10.0f;
    //para mover la bola
    CharacterController controller;
    private float verticalVelocity = 0.0f;
    //Para rotar la escena
    Quaternion startingRotation;
    public float velocidadRotacion = 10;
    private bool girando = false;

    //Recogibles
    private int sigRecogible = 0;
    public static GameObject recogible;

    //DIFICULTAD
    public float speed = 20.0f;
    public float acceleration = 0.2f;

    //Orientacion de cada cubo
    private string orientacion = "horizontal";

    private Quaternion finalRotation;

    // Start is called before the first frame update
    void Start()
    {
        sueloPrefab = Resources.Load("Suelo") as GameObject;
        sueloActual = GameObject.Find("SueloActual");
        recogible = Resources.Load("Recogible") as GameObject;

        // This is integer division before conversion to float, so a width of 1081 gives 540.
        medioPantalla = Screen.width / 2; //Solo funciona si el juego esta bien alineado con la camara
        Bola = gameObject;
        Escenario = GameObject.Find("Escenario");
        finalRotation = Escenario.transform.rotation;
        controller = GetComponent<CharacterController>();
        puntuacionEnPartida = 0;
        //Crear primer suelo
        CrearPrimerSuelo();
        //Volver a aplicar los colores elegidos
        Colores.colores.CambiarColorPrimario();
        Colores.colores.CambiarColorSecundario();
        //Se desactiva el script de los controles al principio de todo
        gameObject.GetComponent<Controles>().enabled = false;
        Intersticial.interticialInstance.RequestInterstitialAds();
    }

    // Update is called once per frame
    void Update()
    {
        DetectarTouch();
        DetectarTeclado();

        // Speed grows by 0.2 per second, for example from 20 to 32 after 60 s. Gravity grows half
        // as fast, going from 14 to 20 in the same time.
        speed += acceleration * Time.deltaTime;
        gravity += (acceleration/2) * Time.deltaTime;

        // Movimiento reads one shared static speed, so every moving floor follows the ball's
        // speed.
        Movimiento.speed = speed;

        //Rotacion de la bola
        transform.Rotate(Vector3.left * speed);

    }

    void FixedUpdate()
    {
        //Mirar que la bola se queda fija en x = 0, z = -2
        Vector3 bolaPos = transform.position;
        // Only y is free. The ball stays at x=0, z=-2 while the world turns and moves around it.
        bolaPos.z = -2.0f;
        bolaPos.x = 0.0f;

        transform.position = bolaPos;

        //Si cae en del escenario se muere
        if(transform.position.y < -7.0)
        {
            GameOver();
        }
        //Moviento de la escena 
        verticalVelocity -= (gravity) * Time.deltaTime;
        Vector3 moveVector = new Vector3(0, verticalVelocity, 0);
        controller.Move(moveVector * Time.deltaTime);
    }

    private void DetectarTouch()
    {
        foreach (Touch touch in Input.touches)
        {
            int id = touch.fingerId;
            // Touches over UI are skipped so that pressing a button does not also turn the scene.
            if (EventSystem.current.IsPointerOverGameObject(id))
            {
                continue;
            }
            // Only a lone finger turns the scene. With two fingers down nothing turns.
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    //Si pulsa en la izquierda de la pantalla gira a la izquierda
                    if (Input.GetTouch(0).position.x < medioPantalla)
                    {
                        BotonIzquierda();
                    }
                    else //Si no, a la derecha
                    {
                        BotonDerecha();
                    }
                }
            }
        }
    }

    private void DetectarTeclado()
    {
        // Because this is else-if, only one key acts per frame, and Space takes priority over the
        // arrows.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            verticalVelocity = jumpForce;
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            BotonIzquierda();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            BotonDerecha();
        }
    }

    private void CrearPrimerSuelo()
    {
        // Five pieces are placed, each 15 units further in z than the previous one, starting from
        // SueloActual's world z.
        for (int i = 0; i <= 4; i++)
        {
            string[] orientaciones = new string[] { "vertical", "horizontal" };
            orientacion = orientaciones[Random.Range(0, 2)];
            //Si el suelo es horizontal 
            if (orientacion == "horizontal")
            {
                //Variar la posicion x del cubo
                int[] posiciones = new int[] { -3, 3 };
                int pos = posiciones[Random.Range(0, 2)];
                Vector3 vectorSuelo = new Vector3(pos, 0, sueloActual.transform.position.z + 15.0f);
                sueloActual = Instantiate(sueloPrefab);
                sueloActual.transform.SetParent(Escenario.transform);
                sueloActual.transform.localPosition = vectorSuelo;
                //Rotarlo 90 grados
                sueloActual.transform.localEulerAngles = new Vector3(0, 0, 90);
                orientacion = "vertical";
            }
            //Si es vertical
            else if (orientacion == "vertical")
            {
                int[] posiciones = new int[] { -3, 3 };
                int pos = posiciones[Random.Range(0, 2)];
                Vector3 vectorSuelo = new Vector3(0, pos, sueloActual.transform.position.z + 15.0f);
                sueloActual = Instantiate(sueloPrefab);
                sueloActual.transform.SetParent(Escenario.transform);
                sueloActual.transform.localPosition = vectorSuelo;
                sueloActual.transform.localEulerAngles = Vector3.zero;
                orientacion = "horizontal";
            }
        }
    }

    public void CrearNuevoSuelo()
    {
        string[] orientaciones = new string[] { "vertical", "horizontal" };
        orientacion = orientaciones[Random.Range(0, 2)];
        if (orientacion == "horizontal")
        {
            int[] posiciones = new int[] { -3, 3 };
            int pos = posiciones[Random.Range(0, 2)];
            GameObject prefab = Instantiate(sueloPrefab);
            prefab.transform.SetParent(Escenario.transform);
            // New pieces go 14 local units after the latest piece.
            prefab.transform.localPosition = new Vector3(pos, 0, sueloActual.transform.localPosition.z + 14f);
            prefab.transform.localEulerAngles = new Vector3(0, 0, 90);

            //Activar el prefab que se mueve
            prefab.GetComponent<Movimiento>().enabled=true;
            sueloActual = prefab;
        }
        else if (orientacion == "vertical")
        {
            int[] posiciones = new int[] { -3, 3 };
            int pos = posiciones[Random.Range(0, 2)];
            GameObject prefab = Instantiate(sueloPrefab);
            prefab.transform.SetParent(Escenario.transform);
            prefab.transform.localPosition = new Vector3(0, pos, sueloActual.transform.localPosition.z + 14f);
            prefab.transform.localEulerAngles = Vector3.zero;

            //Activar el prefab que se mueve
            prefab.GetComponent<Movimiento>().enabled=true;
            sueloActual = prefab;
        }
    }

    public void CrearRecogibles()
    {
        // The first call spawns a pickup. After that sigRecogible is set to 5–9 and decremented at
        // once, so a pickup appears every 5th to 9th call.
        if (sigRecogible <= 0)
        {
            float[] posiciones = new float[] { -2.0f, 2.0f };
            float posX = posiciones[Random.Range(0, 2)];
            float posY = posiciones[Random.Range(0, 2)];

            Vector3 recogiblePos = new Vector3();
            switch (Random.Range(0, 2))
            {
                // The pickup sits at ±2 on one axis only, 7.5 units along z from the latest piece.
                case 0: recogiblePos = new Vector3(posX, 0, sueloActual.transform.position.z + 7.5f);
                    break;
                case 1: recogiblePos = new Vector3(0, posY, sueloActual.transform.position.z + 7.5f);
                    break;
                default:
                    break;
            }
            GameObject recogibleInstancia = Instantiate(recogible);
            recogibleInstancia.transform.SetParent(Escenario.transform);
            // The pickup is placed in Escenario space and then reparented to the floor piece so it
            // moves with it. SetParent keeps the world position.
            recogibleInstancia.transform.localPosition = recogiblePos;
            recogibleInstancia.transform.SetParent(sueloActual.transform);
            sigRecogible = Random.Range(5, 10);
        }
        sigRecogible--;
    }

    private void BotonDerecha()
    {
        //Para que no se quede pillado en el suelo
        verticalVelocity = -(gravity) * Time.deltaTime;
        //llamada a la corutina, que rota la escena
        StopAllCoroutines();
        Escenario.transform.rotation = finalRotation;
        startingRotation = Escenario.transform.rotation;
        StartCoroutine(Rotate(-90.0f));
    }

    private void BotonIzquierda()
    {
        //Para que no se quede pillado en el suelo
        verticalVelocity = -(gravity) * Time.deltaTime;
        StopAllCoroutines();
        Escenario.transform.rotation = finalRotation;
        startingRotation = Escenario.transform.rotation;
        StartCoroutine(Rotate(90.0f));
    }

    IEnumerator Rotate(float rotationAmount)
    {
        girando = true;
        // The new target is relative to the previous target, not to the mid-turn rotation.
        finalRotation = Quaternion.Euler(0.0f, 0.0f, rotationAmount) * startingRotation;
        //Mientras que no llegue a la rotacion final, rota
        while (Escenario.transform.rotation != finalRotation)
        {
            Escenario.transform.rotation = Quaternion.Lerp(Escenario.transform.rotation, finalRotation, Time.deltaTime * velocidadRotacion);
            yield return 0;
        }
        girando = false;
    }

    public void SumarPuntuacion(int punt)
    {
        puntuacionEnPartida += punt;
        GameObject puntuacion = GameObject.Find("Puntuacion");
        puntuacion.GetComponent<Text>().text = puntuacionEnPartida.ToString();
    }

    private void GameOver()
    {
        //Se desactivan los controles para que la partida no se cuente otra vez antes de cargar la escena
        enabled = false;
        DatosDelJuego.Points += puntuacionEnPartida;
        GuardarCargar.guardarCargar.Guardar();

        if(DatosDelJuego.TieneAds == true)
        {
            Intersticial.interticialInstance.showInterstitialAd();
        }

        // Reloading Game starts a new run, and Start resets puntuacionEnPartida to 0.
        SceneManager.LoadScene("Game");
    }
}
