/// <summary>
/// Three notification permission states, numbered from 0 for undetermined to 2 for authorized.
/// </summary>
public enum OSNotificationPermission
{
    NotDetermined = 0,
    Denied = 1,
    Authorized = 2
}
