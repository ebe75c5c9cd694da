/*
 * Device notification message codes for connect, disconnect and unsubscribe, numbered from 1.
 */
namespace NORSANEX {

public enum AMDeviceNotificationMessage {
  AMDeviceNotificationMessageConnected = 1,
  AMDeviceNotificationMessageDisconnected = 2,
  AMDeviceNotificationMessageUnsubscribed = 3
}

}
