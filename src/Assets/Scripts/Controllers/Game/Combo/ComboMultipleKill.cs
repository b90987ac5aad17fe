/*
 * Gives mass-kill combos a longer timer that shrinks by 20 per kill, plus 50 points per kill.
 * Overwriting DEFAULT_TIMER_DURATION after base Init makes completed combos reset to 2000.
 */
namespace Assets.Scripts.Controllers.Game.Combo
{
	public class ComboMultipleKill : ComboBase
	{
		const int TIMER_DURATION = 2000;
		const int TIMER_DURATION_MOD = 20;
		const int POINTS = 50;

		public override void Init(ComboTypeE type, string subtype = "")
		{
			base.Init(type, subtype);
			timerDuration = DEFAULT_TIMER_DURATION = TIMER_DURATION;
			timerMod = TIMER_DURATION_MOD;
			points = POINTS;
		}
	}
}
