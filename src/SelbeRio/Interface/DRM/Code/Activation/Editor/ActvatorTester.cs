using SelbeRio.Interface.DRM.Code.IDProviders;
using UnityEngine;

namespace SelbeRio.Interface.DRM.Code.Activation.Editor
{
    //WARNING! This MonoBehaviour is ment for testing only!
    public class ActvatorTester : MonoBehaviour
    {        
    }
}
