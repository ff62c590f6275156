/*
 * Checks whether the AGX runtime and the native handler both report a valid license and, if either
 * does not, tries to unlock the native handler with the stored license string. Initialize should
 * set that string before CheckLicense runs, and Unlock re-reads and logs both flags afterwards.
 */
using AGXUnity;
using UnityEngine;

public class AGXLicenseManager : MonoBehaviour
{
    public string LicenseString = "";
    public bool doUnlock;

    bool runtimeValid;
    bool nativeValid;

    public void Initialize(string _license)
    {
        LicenseString = _license;
    }

    public void CheckLicense()
    {
        runtimeValid = agx.Runtime.instance().isValid();
        nativeValid = NativeHandler.Instance.HasValidLicense;
        Debug.Log(GetType() + " Runtime is valid: " + runtimeValid);
        Debug.Log(GetType() + " License is valid: " + nativeValid);
        if (!runtimeValid || !nativeValid)
        {
            Debug.Log(GetType() + " License not valid. Checking Cerberus");
            // The literal "false" means no license was supplied; any other value, including an
            // empty string, is passed to Unlock.
            if (LicenseString != "false")
            {
                Unlock();
            }
            else
            {
                Debug.LogWarning(GetType() + " Cerberus didn't provide a license");
            }
        }
    }

    void Unlock()
    {
        bool unlocked = NativeHandler.Instance.VerifyAndUnlock(LicenseString);
        Debug.Log(GetType() + " Native Unlocked: " + unlocked.ToString());

        runtimeValid = agx.Runtime.instance().isValid();
        nativeValid = NativeHandler.Instance.HasValidLicense;
        Debug.Log(GetType() + " Runtime is valid: " + runtimeValid);
        Debug.Log(GetType() + " License is valid: " + nativeValid);

    }

}
