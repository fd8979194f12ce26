/*
 * Client kinds: phone or tablet, Windows CE and web.
 */
namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    public enum ClientTypes
    {
        PhoneTablet,
        WindowsCE,
        Web
    }
}
