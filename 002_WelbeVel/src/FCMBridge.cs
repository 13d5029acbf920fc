/// <summary>
/// The Firebase Cloud Messaging registration of this device. RegistrationId stays empty while the
/// device has no registration.
/// </summary>
public static class FCMBridge
{
    public static string RegistrationId = string.Empty;
}
