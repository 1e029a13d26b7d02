/*
 * Posts one statistics event without waiting for the result. It sends a platform label, the
 * device's unique identifier and the given event string as a form. The request object is kept in a
 * static field.
 */
using UnityEngine;

public class SendStatistics {

	private static WWW toPost = null;
	
	public static void send(string str){
		
		WWWForm form = new WWWForm();
		if(Application.platform == RuntimePlatform.Android)		form.AddField("platform", "android");
		else if(Application.platform == RuntimePlatform.IPhonePlayer)	form.AddField("platform", "iPhone");
		else																form.AddField("platform", "UnityEditor");
		
		form.AddField("identifier", SystemInfo.deviceUniqueIdentifier);
		form.AddField("scene_item",  str);
		toPost = new WWW("http://www.evvivia.com/games/htr/statistics.php", form);
	}
}
