#if UNITY_EDITOR || UNITY_ANDROID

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
