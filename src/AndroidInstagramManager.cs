/*
 * Encodes a texture as a base64 PNG for an Instagram post with an optional message, then reports
 * success or a mapped numeric failure code through the static event.
 */
using SA.Common.Pattern;

public class AndroidInstagramManager : Singleton<AndroidInstagramManager>
{
	/// <summary>
	/// The empty delegate lets the event be raised without subscribers.
	/// </summary>
	public static event System.Action<InstagramPostResult> OnPostingCompleteAction = delegate {};

	public void Share(UnityEngine.Texture2D texture)
	{
		Share(texture, string.Empty);
	}

	public void Share(UnityEngine.Texture2D texture, string message) 
	{
		byte[] bytes = texture.EncodeToPNG();
		var base64 = System.Convert.ToBase64String(bytes);
		
		AN_SocialSharingProxy.InstagramPostImage(base64, message);
	}
	
	private void OnPostSuccess() 
	{
		OnPostingCompleteAction(InstagramPostResult.RESULT_OK);	
	}
		
	private void OnPostFailed(string data) 
	{
		int errorCode = System.Convert.ToInt32(data);
		
		// Codes other than 1 and 2, such as "7", keep this default.
		InstagramPostResult result = InstagramPostResult.NO_APPLICATION_INSTALLED;
		
		switch(errorCode)
		{
			case 1:
				result = InstagramPostResult.NO_APPLICATION_INSTALLED;
				break;
			
			case 2:
				result = InstagramPostResult.INTERNAL_EXCEPTION;
				break;
		}
		
		OnPostingCompleteAction(result);
	}

}
