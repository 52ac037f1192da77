// Stand-in for Unity's UnityEngine.SystemLanguage (values as Unity numbers them).
namespace UnityEngine
{
	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Russian = 30,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Ukrainian = 38,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42,
	}
}
