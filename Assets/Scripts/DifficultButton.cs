/*
 * Fills a difficulty button with its name and its count of won levels. Stored progress is the
 * highest level number won, so the difficulty's base is subtracted: Hard with progress 237 shows
 * 37/100. Easy is shown as stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultButton : MonoBehaviour {

	[SerializeField]
	private Text name;
	[SerializeField]
	private Text progress;

	public void Initialize(string name, int progress, Difficult diff){
		this.name.text = name.ToUpper();

		int handledProgress = progress;

		switch(diff){
		case Difficult.Normal:
			handledProgress = progress - 100;
			break;
		case Difficult.Hard:
			handledProgress = progress - 200;
			break;
		case Difficult.Super:
			handledProgress = progress - 300;
			break;
		case Difficult.Special:
			handledProgress = progress - 400;
			break;
		case Difficult.God:
			handledProgress = progress - 500;
			break;
		}

		this.progress.text = handledProgress.ToString() + "/100";
	}
}
