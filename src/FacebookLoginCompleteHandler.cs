/// <summary>
/// Delegate type for handlers taking a sender and FacebookLoginCompleteEventArgs.
/// </summary>
public delegate void FacebookLoginCompleteHandler(object sender, FacebookLoginCompleteEventArgs e);
