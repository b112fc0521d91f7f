using UnityEngine;

public class Recogible : MonoBehaviour
{
    //Si la bola lo coge, suma puntos y desaparece
    void OnTriggerEnter(Collider other)
    {
        Controles.controlesClass.SumarPuntuacion(10);
        Destroy(gameObject);
    }
}
