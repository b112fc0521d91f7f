/*
 * Keeps one persistent instance that loads the saved state into the static fields of DatosDelJuego
 * and writes it back as JSON under the persistent data path. Cargar either copies the values read
 * from disk or, when no usable file exists, sets the starting values. Delete removes the file and
 * then calls Cargar, so memory falls back to those starting values. rutaArchivo must be set before
 * Cargar runs, which is why Awake assigns it before loading.
 */
using System.IO;
using UnityEngine;

public class GuardarCargar : MonoBehaviour
{
    public static GuardarCargar guardarCargar;
    private string rutaArchivo;

    void Awake()
    {
        if(guardarCargar == null)//Si guarCargar esta vacio cargale
        {
            guardarCargar = this;
            DontDestroyOnLoad(gameObject);
        }else if(guardarCargar != this)//Si ya existe, destruyelo
        {
            Destroy(gameObject);
        }
        rutaArchivo = Application.persistentDataPath + "/datosGuardados.dat";
        // Destroy only takes effect at the end of the frame, so a duplicate still runs the rest of
        // Awake; this check keeps it from reloading and overwriting the shared static state.
        if(guardarCargar == this)//Al ser la instancia, carga la partida guardada
        {
            Cargar();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        rutaArchivo = Application.persistentDataPath + "/datosGuardados.dat";
    }

    public void Guardar()
    {
        Debug.Log("Guardar");

        var datos = new DatosAGuardar();

        // Guardar datos 
        datos.pointsEnDisco = DatosDelJuego.Points;
        datos.goldEnDisco = DatosDelJuego.Gold;

        datos.tieneAdsEnDisco = DatosDelJuego.TieneAds;

        datos.texNumberEnDisco = DatosDelJuego.texNumber;
        datos.bolaCompradaEnDisco = DatosDelJuego.bolaComprada;

        datos.muteEnDisco = DatosDelJuego.mute;

        datos.rateShowEnDisco = DatosDelJuego.rateShow;
        datos.numGamesEnDisco = DatosDelJuego.numGames;

        for (int i = 0; i < 4; i++)
        {
            // The Color indexer reads r, g, b and a at indices 0 to 3, so the color is stored as
            // four separate channel values.
            datos.colorPrimarioEnDisco[i] = DatosDelJuego.colorPrimario[i];
        }

        for (int i = 0; i < 4; i++)
        {
            datos.colorSecundarioEnDisco[i] = DatosDelJuego.colorSecundario[i];
        }
        
        datos.coloresCompradosEnDisco = DatosDelJuego.coloresComprados;

        // WriteAllText replaces any earlier file, so each save holds only the current state as a
        // single JSON object.
        File.WriteAllText(rutaArchivo, JsonUtility.ToJson(datos));
    }

    public void Cargar()
    {
        DatosAGuardar datosDiscoAJuego = LeerDatos();
        if(datosDiscoAJuego != null)
        {
            // Cargar datos
            DatosDelJuego.Points = datosDiscoAJuego.pointsEnDisco;
            DatosDelJuego.Gold = datosDiscoAJuego.goldEnDisco;

            DatosDelJuego.TieneAds = datosDiscoAJuego.tieneAdsEnDisco;

            DatosDelJuego.texNumber = datosDiscoAJuego.texNumberEnDisco;
            DatosDelJuego.bolaComprada = datosDiscoAJuego.bolaCompradaEnDisco;

            DatosDelJuego.mute = datosDiscoAJuego.muteEnDisco;

            DatosDelJuego.rateShow = datosDiscoAJuego.rateShowEnDisco;
            DatosDelJuego.numGames = datosDiscoAJuego.numGamesEnDisco;

            for (int i = 0; i < 4; i++)
            {
                DatosDelJuego.colorPrimario[i] = datosDiscoAJuego.colorPrimarioEnDisco[i];
            }

            for (int i = 0; i < 4; i++)
            {
                DatosDelJuego.colorSecundario[i] = datosDiscoAJuego.colorSecundarioEnDisco[i];
            }

            DatosDelJuego.coloresComprados = datosDiscoAJuego.coloresCompradosEnDisco;
        }else
        {
            //Parametros por defecto si el archivo no existe
            DatosDelJuego.Points = 0;
            DatosDelJuego.Gold = 0;

            DatosDelJuego.TieneAds = true;

            DatosDelJuego.texNumber = 1;
            // Array.Resize keeps any existing elements, so the loop below must clear every slot.
            // For example, a texturasTotales of 10 gives 12 slots (indices 0 to 11), and only slot
            // 1 (the starting texNumber) is marked as bought.
            System.Array.Resize(ref DatosDelJuego.bolaComprada, Tienda.texturasTotales+2);
            for (int i = 0; i < Tienda.texturasTotales+2; i++)
            {
                DatosDelJuego.bolaComprada[i] = false;
            }

            DatosDelJuego.bolaComprada[1] = true;

            DatosDelJuego.mute = false;

            DatosDelJuego.rateShow = 20;
            DatosDelJuego.numGames = 0;

            DatosDelJuego.colorPrimario = new Color(0.1686275f, 0.7960785f, 0.7960785f,1);
            DatosDelJuego.colorSecundario = new Color(1.0f, 0.2156863f, 0.2039216f,1);

            // As with bolaComprada, the resize keeps old values, so all 52 slots are cleared
            // before slots 4 and 32 are marked as owned.
            System.Array.Resize(ref DatosDelJuego.coloresComprados, 52);
            for (int i = 0; i < 52; i++)
            {
                DatosDelJuego.coloresComprados[i] = false;
            }

            DatosDelJuego.coloresComprados[4] = true;
            DatosDelJuego.coloresComprados[32] = true;
        }
    }

    //Lee el archivo guardado; devuelve null si no existe o no se puede leer
    private DatosAGuardar LeerDatos()
    {
        // A null result sends Cargar to its defaults. Only an ArgumentException from JsonUtility
        // is caught, so file read errors still propagate.
        if(!File.Exists(rutaArchivo))
        {
            return null;
        }
        try
        {
            return JsonUtility.FromJson<DatosAGuardar>(File.ReadAllText(rutaArchivo));
        }
        catch (System.ArgumentException)
        {
            return null;
        }
    }

    // Borrar todos los datos guardados
    public void Delete()
    {
        // With no file, nothing changes in memory. Otherwise, Cargar finds no file and resets the
        // values in memory only; they reach disk again only on the next Guardar.
        if(File.Exists(rutaArchivo))
        {
            Debug.Log("Borrar guardado");
            File.Delete(rutaArchivo);
            Cargar();
        }
    }
}
