using System;

	/// <summary>
	/// Result passed to listeners once a Facebook login finishes: whether it worked, a message, and
	/// the raw SDK result.
	/// </summary>
	public class FacebookLoginCompleteEventArgs : EventArgs
{
	
	
	public FacebookLoginCompleteEventArgs() {
		}
		 
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="FacebookLoginCompleteEventArgs"/> success.
		/// </summary>
		/// <value><c>true</c> if success; otherwise, <c>false</c>.</value>
		public bool Success { get; set; }
		 
		/// <summary>
		/// Gets or sets the message.
		/// </summary>
		/// <value>The message.</value>
		public string Message { get; set; }
		 
		/// <summary>
		/// Gets or sets the facebook result.
		/// </summary>
		/// <value>The facebook result.</value>
		public FBResult FacebookResult { get; set; }
		
		
}
