/*
 * Notification permission states: not yet determined, denied, or authorized.
 */
using UnityEngine;

public enum OSNotificationPermission {
    NotDetermined,
    Denied,
    Authorized
}
