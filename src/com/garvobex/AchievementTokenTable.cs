/*
 * Holds achievement identifier strings as compile-time constants, five in each of two static
 * classes. Because they are const, their values are copied into calling code at build time, so
 * changing one requires rebuilding every caller.
 */
namespace com.garvobex 
{
public static class h2
{
	public const string achievement_arc1 = "YOUR_ACHIEVEMENT_ID_ARC1";
	public const string achievement_arc2 = "YOUR_ACHIEVEMENT_ID_ARC2";
	public const string achievement_arc3 = "YOUR_ACHIEVEMENT_ID_ARC3";
	public const string achievement_arc4 = "YOUR_ACHIEVEMENT_ID_ARC4";
	public const string achievement_arc5 = "YOUR_ACHIEVEMENT_ID_ARC5";
};
public static class template
{
	public const string achievement_arcv1 = "YOUR_ACHIEVEMENT_ID_ARCV1";
	public const string achievement_arcv2 = "YOUR_ACHIEVEMENT_ID_ARCV2";
	public const string achievement_arcv3 = "YOUR_ACHIEVEMENT_ID_ARCV3";
	public const string achievement_arcv4 = "YOUR_ACHIEVEMENT_ID_ARCV4";
	public const string achievement_arcv5 = "YOUR_ACHIEVEMENT_ID_ARCV5";
};



}// end of namespace com.garvobex
