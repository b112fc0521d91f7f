using UnityEngine;

public class Movimiento : MonoBehaviour
{
    //Velocidad de los suelos, la pone Controles
    public static float speed;

    // Update is called once per frame
    void Update()
    {
        //Mover el suelo hacia la bola
        transform.position += Vector3.back * speed * Time.deltaTime;

        //Si el suelo (mide 15) ya esta entero detras de la bola (z = -2), crear el siguiente y destruirlo
        if (transform.position.z + 7.5f < -2.0f)
        {
            Controles.controlesClass.CrearNuevoSuelo();
            Controles.controlesClass.CrearRecogibles();
            Destroy(gameObject);
        }
    }
}
