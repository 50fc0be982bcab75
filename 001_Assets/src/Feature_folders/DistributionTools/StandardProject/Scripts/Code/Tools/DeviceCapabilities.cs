/*
 * Decides once whether the device can use vertex-lit shaders and caches the answer in a nullable
 * static, so later reads skip the checks.
 */
using UnityEngine;
using System.Linq;

public class DeviceCapabilities
{
	static bool? s_can_support_vertex_lit_shaders;

	public static bool CanSupportVertexLitShaders
	{
		get
		{
			if (s_can_support_vertex_lit_shaders.HasValue == false)
			{
				if(Platforms.platform == Platform.ANDROID)
				{
					if(SystemInfo.deviceModel.Contains("Desire") || 
					   SystemInfo.deviceModel.Contains("X10i"))
					{
						s_can_support_vertex_lit_shaders = false;
					}
				}

				// Every device not ruled out above defaults to true.
				if (s_can_support_vertex_lit_shaders.HasValue == false)
				{
					s_can_support_vertex_lit_shaders = true;
				}
			}
			
			
			return s_can_support_vertex_lit_shaders.Value;
		}
	}
}
