/*
 * Runs the car-selection carousel: it lays cars out in a row, scrolls the row by swipe or buttons,
 * and buys or selects the car in the centre. Prices start from the carPrice table and are
 * overridden by saved PlayerPrefs keys "CarID-<index>", where 0 means owned; "CarID" holds the
 * chosen car and "Coin" holds the balance. Start shows the saved car and launches Running, which
 * polls swipes until the game starts. Init opens the carousel, Close restores the single saved
 * car, and UpdatePreview slides the row while canPress blocks further moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ChooseCar : MonoBehaviour
{
    public MenuController mc;
    public GameModeSelector gms;
    public GameObject holder;
    public GameObject carsHolder;
    public Sprite unlocked, locked;
    public TextMeshProUGUI value, coin;
    public Image selectButton;
    public Animator L_Animator, R_Animator;

    public GameObject[] L_cars, R_cars;
    /// <summary>
    /// Cars sit spacing units apart on x; root is the x of car 0, and index is the car in the
    /// centre.
    /// </summary>
    private int spacing = 20, root, index;

    private bool canPress = true, isChoosing;

    /// <summary>
    /// Default prices by car index. L_cars may hold at most ten cars, since CharacterPrice reads
    /// this table for each index from 2 up.
    /// </summary>
    private int[] carPrice = new int[] {0,0,200, 200, 250, 250,300,500,600,700}; 
    private int carCount;
    private int[] price;

    private int lastIndex;

    public Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        price = new int[L_cars.Length];
        CharacterPrice();

        int carID = PlayerPrefs.GetInt("CarID", 0);
        L_cars[carID].SetActive(true);
        R_cars[carID].SetActive(true);

        GetCarValue(carID);
        coin.text = PlayerPrefs.GetInt("Coin", 0) + "<size=170><sprite=0>";
        index = carID;

        StartCoroutine(Running());
    }

    void GetCarValue(int index)
    {
        // A price of 0 means the car is free or already bought, so the price label and its icon
        // child are hidden.
        if(price[index] == 0)
        {
            value.text = string.Empty;
            value.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            value.text = price[index] + "<size=90><sprite=0>";
            value.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    void CharacterPrice()
    {
        price[0] = 0;
        price[1] = 0;
        for(int i = 2; i < L_cars.Length; i++)
        {
            price[i] = carPrice[i];
        }

        for(int i = 0; i < L_cars.Length;i++)
        {
            string key = "CarID-" + i;
            // A saved key wins over the table, so a bought car stays at 0 across sessions.
            price[i] = PlayerPrefs.GetInt(key ,price[i]);
        }    
    }

    void UpdatePrice(int carID)
    {
        PlayerPrefs.SetInt("CarID-" + carID, 0);
        PlayerPrefs.Save();
    }

    IEnumerator Show()
	{
        yield return null;
	}

    public void Init()
    {
        if(GameController.GAME_STARTED)
        {
            return;
        }

        L_Animator.SetBool("Show", false);
        R_Animator.SetBool("Show", false);

        OtherSFXPlayer.ClickSFX();
        carsHolder.SetActive(true);
        holder.SetActive(false);
        CharacterPrice();

        int carID = PlayerPrefs.GetInt("CarID", 0);
        index = carID;

        // Places the saved car at x 0: with carID 2, root is -40 and car 2 sits at -40 + 20 * 2 =
        // 0.
        root = -carID*spacing;
        // Indices 4 and 5 are police cars and 6 to 8 are trucks; each group is shown only while
        // its flag in gms.mode is set.
        int firstPolice = 4;
        int firstTruck = 6;
        int firstRacing = 9;
        int i;
        //Normal Mode
        for (i = 0; i < firstPolice; i++)
        {
            L_cars[i].SetActive(true);
            R_cars[i].SetActive(true);
            L_cars[i].transform.localPosition = new Vector3(root + spacing * i, 0, 0);
            R_cars[i].transform.localPosition = new Vector3(root + spacing * i, 0, 0);
            carCount = i;
        }
        //Police Mode - Show police car
        for (i = firstPolice; i < firstTruck && gms.mode[1]; i++)
        {
            L_cars[i].SetActive(true);
            R_cars[i].SetActive(true);
            L_cars[i].transform.localPosition = new Vector3(root + spacing * i, 0, 0);
            R_cars[i].transform.localPosition = new Vector3(root + spacing * i, 0, 0);
            carCount = i;
        }
        //Show truck of truck mode
        for (i = firstTruck; i < firstRacing && gms.mode[2]; i++)
        {
            L_cars[i].SetActive(true);
            R_cars[i].SetActive(true);
            L_cars[i].transform.localPosition = new Vector3(root + spacing * i, 0, 0);
            R_cars[i].transform.localPosition = new Vector3(root + spacing * i, 0, 0);
            carCount = i;
        }

        // carCount was left at the last index shown, so this makes it the number of cars in the
        // row, which bounds Next and the layout loops.
        carCount++;
        selectButton.sprite = unlocked;

        StartCoroutine(CanChoose());
    }

    IEnumerator CanChoose()
    {
        // Swipes are ignored for half a second after the carousel opens.
        yield return new WaitForSeconds(0.5f);
        isChoosing = true;
    }

    Vector3 from, to;
    WaitForEndOfFrame wait = new WaitForEndOfFrame();
    IEnumerator Running()
    {
        while (!GameController.GAME_STARTED)
        {
            if(isChoosing && Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    from = touch.position;
                }
                else
                if (touch.phase == TouchPhase.Ended)
                {
                    to = touch.position;
                    float amount = Vector3.Distance(from, to);
                    // Movement of 10 pixels or less is ignored; a rightward swipe shows the
                    // previous car and a leftward one shows the next.
                    if (amount > 10)
                    {
                        if (to.x > from.x)
                        {
                            Previous();
                        }
                        else
                        if (to.x < from.x)
                        {
                            Next();
                        }
                    }
                }
            }
            
            yield return wait;
        }

        // Once the game starts, the polling ends and this component is removed, leaving its
        // GameObject in place.
        Destroy(this);
    }

    public void Close()
    {
        OtherSFXPlayer.ClickSFX();

        value.text = string.Empty;
        value.transform.GetChild(0).gameObject.SetActive(false);

        // Hides every car in the row, then re-shows only the saved one, centred at the origin.
        for (int i = 0; i < carCount; i++)
        {
            L_cars[i].SetActive(false);
            R_cars[i].SetActive(false);
        }

        int id = PlayerPrefs.GetInt("CarID", 0);

        L_cars[id].SetActive(true);
        R_cars[id].SetActive(true);

        L_cars[id].transform.localPosition = Vector3.zero;
        R_cars[id].transform.localPosition = Vector3.zero;

        carsHolder.SetActive(false);
        holder.SetActive(true);
        mc.coin.text = PlayerPrefs.GetInt("Coin", 0) + string.Empty;

        L_Animator.SetBool("Show", true);
        R_Animator.SetBool("Show", true);
        isChoosing = false;
    }

    void Buy()
    {
        OtherSFXPlayer.PlaySFX(5);
        var coins = PlayerPrefs.GetInt("Coin", 0);

        // With too few coins, nothing changes apart from the sound already played.
        if(coins >= price[index])
        {
            PlayerPrefs.SetInt("Coin", coins - price[index]);
            price[index] = 0;
            // Saving 0 under the car's key marks it owned for later CharacterPrice calls; the
            // purchase also becomes the selected car, but the carousel stays open.
            UpdatePrice(index);
            coin.text = PlayerPrefs.GetInt("Coin", 0) + "<size=90><sprite=0>";
            if (price[index] == 0)
            {
                selectButton.sprite = unlocked;
            }
            else
            {
                selectButton.sprite = locked;
            }

            GetCarValue(index);
            PlayerPrefs.SetInt("CarID", index);
            PlayerPrefs.Save();
        }
    }

    public void Select()
    {
        OtherSFXPlayer.ClickSFX();
        // A locked car goes through Buy; an owned one is saved as the choice and the carousel
        // closes.
        if (price[index] != 0)
        {
            Buy();
        }
        else
        {
            PlayerPrefs.SetInt("CarID", index);
            PlayerPrefs.Save();

            Close();
        }
    }

    public void Previous()
    {
        OtherSFXPlayer.ClickSFX();
        if (!canPress)
        {
            return;
        }

        index--;
        // At either end the index is restored and nothing scrolls.
        if (index == -1)
        {
            index = 0;
            return;
        }

        canPress = false;
        StartCoroutine(UpdatePreview(1));
    }

    public void Next()
    {
        OtherSFXPlayer.ClickSFX();
        if (!canPress)
        {
            return;
        }

        index++;
        if (index == carCount)
        {
            index = carCount - 1;
            return;
        }

        canPress = false;
        StartCoroutine(UpdatePreview(-1));
    }

    IEnumerator UpdatePreview(int dir)
    {
        yield return null;
        // Moves root one unit per frame toward end, so each slide takes 20 frames: from root -40,
        // dir -1 gives end -60, and dir 1 moves the row right to show the previous car.
        int end = root + spacing * dir;
        do
        {
            root += dir;
            //Preview
            for (int i = 0; i < carCount; i++)
            {
                L_cars[i].transform.localPosition = new Vector3(root + spacing * i, 0, 0);
                R_cars[i].transform.localPosition = new Vector3(root + spacing * i, 0, 0);
            }

            yield return null;
        } while (root != end);

        // The button sprite and price label update only after the slide lands on the new car.
        if (price[index] == 0)
        {
            selectButton.sprite = unlocked;
        }
        else
        {
            selectButton.sprite = locked;
        }

        GetCarValue(index);
        canPress = true;
    }
}
