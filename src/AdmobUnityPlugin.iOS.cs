#if UNITY_IOS && !UNITY_EDITOR
using UnityEngine;

public class AdmobUnityPlugin 
{
    // Acceptable values for tagForChildDirectedTreatment.
    public enum TagForChildDirectedTreatment {
        TFCDT_UNSPECIFIED,
        TFCDT_TRUE,
        TFCDT_FALSE
    }
}
#endif
