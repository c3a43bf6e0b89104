/*
 * Sprite swap slots, with Invalid at 0; solo parts take bases in the hundreds, and combined mouth
 * shapes start at 600.
 */
namespace Retro
{
	public enum SpriteSwapType
	{
		Invalid = 0,

		// Solo sprites
		MouthOpen = 1,
		MouthClose,
		EyesOpen = 100,
		EyesPartial,
		EyesClosed,
		Arms = 200,
		Legs = 300,
		Tail = 400,
		EyeWinkOpen = 500,
		EyeWinkPartial,
		EyeWinkClosed,

		// Combined sprites
		MouthTalkAH = 600,
		MouthTalkEEE,
		MouthTalkFFF,
		MouthTalkOH,
		MouthTalkUH,
	}
}
