/*
 * Full-screen camera effect that blits each frame through a material made from TintShader, passing
 * count as the shader's "count" float. When the material or platform is unsupported, the frame is
 * copied unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityStandardAssets.ImageEffects
{
    [RequireComponent(typeof(Camera))]
    public class BlackEffect : PostEffectsBase
    {
        public Shader TintShader = null;
        public Material TintMaterial = null;

        /// <summary>
        /// The setter stores any value, and clamping happens at render time, so 1.5 is sent as 1.
        /// </summary>
        private float _count = 1;
        public float count
        {
            get { return _count; }
            set { _count = value; }
        }

        public override bool CheckResources()
        {
            CheckSupport(true);
            TintMaterial = CheckShaderAndCreateMaterial(TintShader, TintMaterial);
            if (!isSupported)
                ReportAutoDisable();
            return isSupported;
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (!CheckResources())
            {
                Graphics.Blit(source, destination);
                return;
            }
            // Clamp01 keeps the value passed to the shader within 0 to 1.
            TintMaterial.SetFloat("count", Mathf.Clamp01(_count));
            Graphics.Blit(source, destination, TintMaterial);
            
        }
    }
}
