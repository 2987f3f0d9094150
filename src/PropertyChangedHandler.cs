/// <summary>
/// Declares the handler signature for setting change notifications.
/// </summary>
internal delegate void PropertyChangedHandler(object sender, SettingChangedEventArgs args);
