/*
 * Native banner lifecycle that inherits all its behaviour from NativeBannerAdLifecycle unchanged.
 */
namespace OBTAVEL.ADS
{
    using OBTAVEL.ADS.Core;

    public class NativeBannerLifecycle : NativeBannerAdLifecycle
    {
    }
}
