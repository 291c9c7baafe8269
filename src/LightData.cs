using UnityEngine;

public class LightData  {

    /// <summary>
    /// 灯光 位置
    /// </summary>
    public Vector3 position;
    /// <summary>
    ///  灯光的 角度值
    /// </summary>
    public Vector3 rotation;
    /// <summary>
    /// 灯光的 颜色值
    /// </summary>
    public Color color;

    //灯光 强度
    public float intensity;
    //灯光 反射 强度
    public float bounceIntensity;

    //灯光投影 强度
    public float shadowStrength;
    //灯光 投影偏移 
    public float shadowBias;
    //灯光 法线偏移
    public float shadowNormalBias;
    /// <summary>
    /// 灯光投影近裁面
    /// </summary>
    public float shadowNearPlane;
    //颜色值
    public Color ambientColor;

    /// <summary>
    /// A plain data holder with no behaviour. It carries both light and ambient and reflection
    /// settings so they can be stored and applied together.
    /// </summary>
    public UnityEngine.Rendering.DefaultReflectionMode ReflectionMode;
}
