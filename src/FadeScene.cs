/*
 * Fades a set of full-screen UI images and one per-mode image in or out. Awake treats every child
 * but the last as a fade image and the last child's children as one image per game mode, showing
 * only the one at the saved "Mode" index. FadeOut(bool) and FadeIn(bool) cross-fade over 0.2 s,
 * while parameterless FadeOut sets alpha 0 at once. Each call re-reads Mode and toggles `light`.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeScene : MonoBehaviour
{
	private Image[] images;

	private Image[] modes;

	public GameObject light;

	public static FadeScene Instance { get; set; }

	void Awake()
	{
		// Only the first instance is stored, but every instance still builds its own arrays.
		if(Instance == null){
			Instance = this;
		}

		int count = transform.GetChildCount();

		// The last child is always taken as the mode container; with no children the array size
		// becomes -1 and this throws.
		images = new Image[count - 1];
		for(int i = 0; i < count - 1; ++i){
			images[i] = transform.GetChild(i).GetComponent<Image>();
		}

		int count_child = transform.GetChild(count - 1).GetChildCount();

		modes = new Image[count_child];
		for(int i = 0; i < count_child; ++i){
			modes[i] = transform.GetChild(count - 1).GetChild(i).GetComponent<Image>();
		}

		int modeIndex = PlayerPrefs.GetInt("Mode", 0);		

		// A saved Mode outside the range leaves every mode image hidden.
		for(int i = 0; i < modes.Length; ++i){
			if(i == modeIndex){
				modes[modeIndex].gameObject.active = true;
			} else{
				modes[i].gameObject.active = false;
			}
		}
	}

	public void FadeOut(bool test)
	{
		int modeIndex = PlayerPrefs.GetInt("Mode", 0);		

		for(int i = 0; i < modes.Length; ++i){
			if(i == modeIndex){
				modes[modeIndex].gameObject.active = true;
				modes[modeIndex].CrossFadeAlpha(0, .2f, false);
			} else{
				modes[i].gameObject.active = false;
			}
		}

		light.active = false ;

		for(int i = 0; i < images.Length; ++i){			
			images[i].CrossFadeAlpha(0, .2f, false);
		}
	}

	public void FadeOut()
	{
		int modeIndex = PlayerPrefs.GetInt("Mode", 0);		
		
		for(int i = 0; i < modes.Length; ++i){
			if(i == modeIndex){
				modes[modeIndex].gameObject.active = true ;
				// A duration of 0 applies the target alpha immediately instead of animating.
				modes[modeIndex].CrossFadeAlpha(0, 0f, false);
			} else{
				modes[i].gameObject.active = false;
			}
		}

		light.active = false;
		
		for(int i = 0; i < images.Length; ++i){			
			images[i].CrossFadeAlpha(0, 0f, false);
		}
	}

	public void FadeIn(bool test)
	{
		// light is switched on before fading in, mirroring the fade-outs that switch it off.
		light.active = true ;

		int modeIndex = PlayerPrefs.GetInt("Mode", 0);		
		
		for(int i = 0; i < modes.Length; ++i){
			if(i == modeIndex){
				modes[modeIndex].gameObject.active = true;
				modes[modeIndex].CrossFadeAlpha(1, 0.2f, false);
			} else{
				modes[i].gameObject.active = false;
			}
		}

		for(int i = 0; i < images.Length; ++i){
			images[i].CrossFadeAlpha(1, 0.2f, false);
		}
	}
}
