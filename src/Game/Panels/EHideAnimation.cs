/*
 * Panel hide animations as single bits from 1 << 10 (1024) to 1 << 14 (16384), with None as zero;
 * each value equals its EShowAnimation counterpart.
 */
namespace Game.Panels {
	public enum EHideAnimation {
		None = 0,
		SlideToTopCenter = 1 << 10,
		SlideToMiddleRight = 1 << 11,
		SlideToBottomCenter = 1 << 12,
		SlideToMiddleLeft = 1 << 13,
		FadeOut = 1 << 14,
	}
}
