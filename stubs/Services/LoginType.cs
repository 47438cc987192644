// Plain stand-in for the WeChat sign-in service: the kinds of login.
namespace Ixberex
{
    public enum LoginType
    {
        Wechat
    }
}
