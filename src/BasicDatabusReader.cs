/*
 * Once the injected data bus reports ready, each frame configures the sibling canvas if still
 * needed and writes the latest velocity, loaded mass, gear, lift and tilt into UI text fields. A
 * key that TryRead cannot supply leaves its text unchanged.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UnityEngine.XR;

public class BasicDatabusReader : MonoBehaviour
{
    [Inject]
    private IDataBusService databus;

    private DataBusObject data;
    BasicDataBusConfigurator basicDatabusConfigurator;
        
    public Text velocity;
    public Text massLoaded;
    public Text gear;
    public Text lift;
    public Text tilt;

    void Start()
    {
        basicDatabusConfigurator = GetComponent<BasicDataBusConfigurator>();
    }

    void Update()
    {
        if (databus != null && databus.IsServiceReady)
        {
            // Configuration is retried every frame until it succeeds, since ConfigureCanvas does
            // nothing before the canvas is found.
            if (!basicDatabusConfigurator.isConfigured())
            {
                basicDatabusConfigurator.ConfigureCanvas();

            }
            DataBusObject data;
            if (databus.TryRead(DataBusKey.Velocity, out data))
            {
                float value = (float)data.Value;
                // The 0.00 format always shows two decimals, for example 12.5 becomes "Velocity
                // 12.50 Km/h".
                velocity.text = string.Format("Velocity {0:0.00} Km/h", value);
            }

            if (databus.TryRead(DataBusKey.MassLoaded, out data))
            {
                float value = (float)data.Value;
                massLoaded.text = string.Format("Mass Loaded {0:0.00} Kg", value);
            }
            if (databus.TryRead(DataBusKey.Gear, out data))
            {
                // Gear codes 0, 1 and 2 map to rear, neutral and direct; any other code leaves the
                // previous text in place.
                switch ((int)data.Value)
                {
                    case 0:
                        gear.text = "Gear Rear";
                        break;
                    case 1:
                        gear.text = "Gear Neutral";
                        break;
                    case 2:
                        gear.text = "Gear Direct";
                        break;
                }
            }
            if (databus.TryRead(DataBusKey.Lift, out data))
            {
                float value = (float)data.Value;
                lift.text = string.Format("Lift {0:0.00} M", value);
            }
            if (databus.TryRead(DataBusKey.Tilt, out data))
            {
                float value = (float)data.Value;
                tilt.text = string.Format("Tilt {0:0.00} Deg", value);
            }
        }
    }
}
