// Stand-in for Unity's engine: QualitySettings (Unity 3's quality levels). Only the level changes here.
namespace UnityEngine
{
	public class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
		public static int antiAliasing;
		public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.Enable;
		public static int pixelLightCount = 2;
		public static int vSyncCount;
	}
}
