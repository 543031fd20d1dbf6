/*
 * Sets up one level button. A locked level hides its stars and number and disables the button,
 * while a cleared one shows filled stars and the clear mark. Clicking plays the click sound, fades
 * in and then loads the level number with the stored difficulty. Each Initialize call adds another
 * click listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonScript : MonoBehaviour {
	[SerializeField]
	private Button button;
	[SerializeField]
	private GameObject clearImage, fillStarsImage, emptyStarsImage, lockImage;
	[SerializeField]
	private Text stageNumber, stageText;

	private Difficult difficult;

	public void Initialize(int number, bool unlock, bool clear, Color textColor, Difficult diff){
		difficult = diff;
		stageNumber.text = number.ToString();
		stageNumber.color = textColor;
		stageText.color = textColor;

        button.onClick.AddListener(() => {
            Singleton<MusicController>.instance.ClickPlay();
            Singleton<UIController>.instance.FadeIn(() => Singleton<GameController>.instance.LoadLevel(number, difficult));
        });

        if (!unlock){
			emptyStarsImage.SetActive (false);
			lockImage.SetActive (true);
			button.interactable = false;
			stageNumber.gameObject.SetActive (false);
			stageText.gameObject.SetActive (false);
		} else {
			if (clear) {
				emptyStarsImage.SetActive (false);
				fillStarsImage.SetActive (true);
				clearImage.SetActive (true);
			}
		}
	}

	public void OnClick(){
	}
}
