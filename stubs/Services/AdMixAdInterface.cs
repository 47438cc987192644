// Plain stand-in for the ad service's native ad: only its width.
namespace Ixberex
{
    public class AdMixAdInterface
    {
        public int width
        {
            get { return 960; }
        }
    }
}
