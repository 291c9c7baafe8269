// Stand-in for Unity Standard Assets' PostEffectsBase (ImageEffects): the base of an image effect
// that checks its resources (support and the material made from its shader) before it draws.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour
    {
        protected bool isSupported = true;

        public virtual bool CheckResources()
        {
            return isSupported;
        }

        /// <summary>Image effects (and the depth texture) are always supported here: nothing is drawn.</summary>
        protected bool CheckSupport(bool needDepth)
        {
            isSupported = true;
            return isSupported;
        }

        /// <summary>The given material when it already uses the shader, else a new material for
        /// the shader; without a shader the effect is not supported and null comes back.</summary>
        protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
        {
            if (s == null)
            {
                Debug.Log("Missing shader in " + ToString());
                isSupported = false;
                return null;
            }
            if (m2Create != null && m2Create.shader == s)
                return m2Create;
            return new Material(s);
        }

        /// <summary>Turns the effect off and says so.</summary>
        protected void ReportAutoDisable()
        {
            enabled = false;
            Debug.Log("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
        }
    }
}
