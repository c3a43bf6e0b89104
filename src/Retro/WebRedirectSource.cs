/*
 * Redirect origins, from FreeCurrencyPremium 0 to IncentPowerUp 2, with Invalid -1.
 */
namespace Retro
{
    public enum WebRedirectSource
    {
        Invalid = -1,

        FreeCurrencyPremium = 0,
        DailyGift,
        IncentPowerUp
    }
}
