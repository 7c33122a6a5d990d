/*
 * Names the two services a share can go to.
 */
namespace PelbeLor
{
    public enum ShareType
    {
        kTwitter,
        kFacebook,
    }
}
