/// <summary> Screen aspect-ratio buckets (width x height of a portrait screen) that AspectRatios picks from. </summary>
public enum MPTKAspectRatio
{
	AspectOthers,
	a_3_x_4,
	a_4_x_5,
	a_9_x_16,
	a_10_x_16,
	a_2_x_3,
	a_3_x_5,
	a_600_x_1024,
	a_240_x_320,
	a_800_x_1232,

	MPTK_ASPECT_4x3 = a_3_x_4
}
