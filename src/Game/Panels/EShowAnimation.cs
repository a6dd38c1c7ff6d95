/*
 * Panel show animations as single bits from 1 << 10 (1024) to 1 << 14 (16384), with None as zero;
 * each value equals its EHideAnimation counterpart.
 */
namespace Game.Panels {
	public enum EShowAnimation {
		None = 0,
		SlideFromTopCenter = 1 << 10,
		SlideFromMiddleRight = 1 << 11,
		SlideFromBottomCenter = 1 << 12,
		SlideFromMiddleLeft = 1 << 13,
		FadeIn = 1 << 14,
	}
}
