/*
 * Colour extensions that work in HSB space through HSBColor. Slerp converts both colours to HSB,
 * lerps them and converts back. The H, S and B overloads replace one channel and write the result
 * into the ref argument. The int overloads divide by 360, so 180 becomes 0.5, while the float ones
 * take a 0–1 value directly. The int hue overload reads its source from c, and all the others read
 * from thisColor.
 */
using UnityEngine;

public static class Colorx {
	public static Color Slerp(this Color a, Color b, float t) {
		return HSBColor.Lerp( HSBColor.FromColor(a), HSBColor.FromColor(b), t ).ToColor();
	}
	
	public static void H (this Color c, int hue0to360, ref Color thisColor) {
		HSBColor hsb = HSBColor.FromColor(c) ;
		hsb.h = hue0to360 / 360.0f ;
		thisColor = HSBColor.ToColor(hsb) ;
	}
	
	public static void H (this Color c, float hue0to1, ref Color thisColor) {
		HSBColor hsb = HSBColor.FromColor(thisColor) ;
		hsb.h = hue0to1 ;
		thisColor = HSBColor.ToColor(hsb) ;
	}
	
	public static void S (this Color c, int saturation0to360, ref Color thisColor) {
		HSBColor hsb = HSBColor.FromColor(thisColor) ;
		hsb.s = saturation0to360 / 360.0f ;
		thisColor = HSBColor.ToColor(hsb) ;
	}
	
	public static void S (this Color c, float saturation0to1, ref Color thisColor) {
		HSBColor hsb = HSBColor.FromColor(thisColor) ;
		hsb.s = saturation0to1 ;
		thisColor = HSBColor.ToColor(hsb) ;
	}
	
	public static void B (this Color c, int brightness0to360, ref Color thisColor) {
		HSBColor hsb = HSBColor.FromColor(thisColor) ;
		hsb.b = brightness0to360 / 360.0f ;
		thisColor = HSBColor.ToColor(hsb) ;
	}
	
	public static void B (this Color c, float brightness0to1, ref Color thisColor) {
		HSBColor hsb = HSBColor.FromColor(thisColor) ;
		hsb.b = brightness0to1 ;
		thisColor = HSBColor.ToColor(hsb) ;
	}
}
