namespace Retro
{
	/// <summary>
	/// Status effect kinds, from Stun 0 to SlowField 4 implicitly.
	/// </summary>
	public enum StatusEffectType
	{
		Invalid = -1,

		Stun = 0,
		Knockback,
		Slow,
		Damage,
		SlowField
	}
}
