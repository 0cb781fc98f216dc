// Stand-in for UnityScript.Lang, the UnityScript runtime library: parseInt of a number, which
// drops the fraction.
namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(float value) => (int)value;
	}
}
