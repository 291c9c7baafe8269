/*
 * Stateless math helpers: a damped Verlet step, angle wrapping, a 2D dot product, a decaying sine
 * sample and direction-to-degrees conversion into [0, 360).
 */
using UnityEngine;

public static class MathExtra {

    public static Vector3 Verlet(Vector3 lxt, Vector3 xt, Vector3 a, float d = 0.2f, float dt = 0.02f)
    {
        // d scales the velocity term xt - lxt, so d = 1 is plain Verlet. Example: lxt 0, xt 1, a 0
        // gives 1.2.
        return xt + d * (xt - lxt) + a * dt * dt;
    }
    /// <summary>
    /// 传入度数，转换为180，-180范围类
    /// </summary>
    /// <returns>The degree.</returns>
    /// <param name="d">D.</param>
    public static float GetDegree(float d) 
    {
        // Wraps into [-180, 180], and both ends stay as they are. Example: 370 gives 10 and -190
        // gives 170.
        while(d>180)
        {
            d -= 360;
        }
        while (d < -180)
        {
            d += 360;
        }
        return d;
    }
    public static float Dot(Vector2 v1, Vector2 v2) 
    {
        return v1.x * v2.x + v1.y * v2.y;
    }

    public  static Vector2 Damping(float time, float swing, float damping, float hz) 
    {
        Vector2 value= Vector2.zero;
        value.x=time;
        // The amplitude is divided by damping^time, so damping above 1 makes it shrink. x carries
        // time so the result is a plottable point.
        value.y=swing * Mathf.Pow(damping, -time) * Mathf.Sin(hz * time);
        return value;
    }

    /// <summary>
    /// 把向量转换为角度值
    /// </summary>
    /// <returns>The degree.</returns>
    /// <param name="dir">Dir.</param>
    public static float GetDegree(Vector2 dir)          //方向转化为角度，dir正方向或者反方向
    {
        // Horizontal vectors, including the zero vector, return 0 or 180 without dividing by the
        // length.
        if (dir.y == 0)
        {
            if (dir.x > 0)
            {
                return 0;
            }
            else
            {
                return 180;
            }
        }
        float y = dir.y;
        float yl = dir.magnitude;

        

        float value = Mathf.Asin(y / yl) * Mathf.Rad2Deg;           //计算弧度表示的反正弦值
        // Asin gives -90..90, and the branches move that into dir's quadrant. Example: (-1,-1)
        // gives 180 - (-45) = 225.
        if (dir.x < 0 && dir.y > 0)                 //角度数值计算
        {
            return 180 - value;
        }
        else if (dir.x <= 0 && dir.y < 0)
        {
            return 180 - value;
        }
        else if (dir.x > 0 && dir.y < 0)
        {
            return 360 + value;
        }
        else
        {
            return value;
        }



    }

}
