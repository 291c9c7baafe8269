/*
 * Extension methods on Transform that replace only the chosen axes of its local Euler angles or
 * world position. Each null argument keeps the current component, so SetPosition(y: 0) moves an
 * object to height zero and leaves x and z as they were.
 */
using UnityEngine;


namespace UnityEngine.Extensions
{
	public static class TransformExtensions
	{
		
		/// <summary>
		/// 设置本地的欧拉角度
		/// </summary>
		/// <param name="transform"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		public static void SetLocalEulerAngles(this Transform transform,
		                                                 float? x = null, float? y = null, float? z = null)
		{
			// Every component is filled from the argument or the current angles, then the whole
			// vector is written back at once, since one component of the returned struct can't be
			// assigned directly.
			var ea = new Vector3();
			
			if (x.HasValue)
			{
				ea.x = x.Value;
			}
			else
			{
				ea.x = transform.localEulerAngles.x;
			}
			
			if (y.HasValue)
			{
				ea.y = y.Value;
			}
			else
			{
				ea.y = transform.localEulerAngles.y;
			}
			
			if (z.HasValue)
			{
				ea.z = z.Value;
			}
			else
			{
				ea.z = transform.localEulerAngles.z;
			}
			
			transform.localEulerAngles = ea;
		}
		
		
		
		/// <summary>
		/// 设置transform的位置
		/// </summary>
		/// <param name="transform"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		public static void SetPosition(this Transform transform, 
		                                       float? x = null, float? y = null, float? z = null)
		{
			var pos = new Vector3();
			
			if (x.HasValue)
			{
				pos.x = x.Value;
			}
			else
			{
				pos.x = transform.position.x;
			}
			
			if (y.HasValue)
			{
				pos.y = y.Value;
			}
			else
			{
				pos.y = transform.position.y;
			}
			
			if (z.HasValue)
			{
				pos.z = z.Value;
			}
			else
			{
				pos.z = transform.position.z;
			}
			
			transform.position = pos;
		}
	}
}
