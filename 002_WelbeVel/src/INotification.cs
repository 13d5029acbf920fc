/// <summary>
/// Something that carries a notification for the notification log.
/// </summary>
public interface INotification
{
    NotificationBase Notification { get; }
}
