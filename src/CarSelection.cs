/*
 * Runs a car-select screen that pages through the car models, tracks which ones are unlocked, and
 * lets the player buy the next one or pick one to drive. The saved "Car" value works as the
 * highest unlocked index, and the saved "PlayerScore" is the cash. Both are loaded in Start before
 * the first display refresh. Next and Prev move `index`, then show that car and its properties,
 * set the buttons, and show the price.
 */
using UnityEngine;

public class CarSelection : MonoBehaviour {
	/// <summary>
	/// Parallel to `carProperties` and `car_price`, which each need at least `cars.Length` entries.
	/// </summary>
	public GameObject[] cars;
	public GameObject[] carProperties;
	public int[] car_price;
	public int curr_car;
	private int index;
	public GameObject[] uiBtn;
	public int current_Cash;
	public UnityEngine.UI.Text cash_text;
	public UnityEngine.UI.Text purchase_price;
	public static int selected_car;
	public AudioSource ad;
	public AudioClip ac;
	// Use this for initialization
	void Start () {
		Debug.Log("Selected Level is " + LevelSelection.current_level);
		// A saved SoundSystem value of 1 mutes the click sound.
		if(PlayerPrefs.GetInt("SoundSystem") == 1)
		{
			ad.mute = true;
		}
		if(PlayerPrefs.GetInt("ShowAdd") == 1)
		{
		}
		curr_car = PlayerPrefs.GetInt("Car");
		current_Cash = PlayerPrefs.GetInt("PlayerScore");
		index = curr_car;
		activatingCars(curr_car);
		lockingUnlocking(curr_car);
		cash_text.text = current_Cash.ToString();
		purchase_price.text = car_price[index].ToString();
	}
	public void Next()
	{
		ad.PlayOneShot(ac);
		index++;
		// Wraps around: from the last car Next goes back to 0.
		if(index >  cars.Length-1){
			index = 0;
		}
		activatingCars(index);
		lockingUnlocking(index);
		PurchasePrice(index);
	}
	public void PurchasePrice(int val)
	{
		for (int i = 0; i < cars.Length; i++){
			if(i == val)
			{
				purchase_price.text = car_price[i].ToString();
			}
		}
		
	}
	public void Prev()
	{
		ad.PlayOneShot(ac);
		index--;
		if(index < 0){
			index = cars.Length-1;
		}
		activatingCars(index);
		lockingUnlocking(index);
		PurchasePrice(index);
	}
	void activatingCars(int val)
	{
		for (int i = 0; i < cars.Length; i++){
			if(i == val)
			{
				cars[i].SetActive(true);
				carProperties[i].SetActive(true);
			}
			else{
				cars[i].SetActive(false);
				carProperties[i].SetActive(false);
			}
		}
	}
	/// <summary>
	/// Shows buttons for the browsed car by comparing it with `curr_car`. With `curr_car`=2 and
	/// cash 500, browsing car 3 at price 400 shows `uiBtn[1]` and `uiBtn[3]`. Browsing car 4 at
	/// price 300 shows only `uiBtn[3]`, because it is not `curr_car`+1.
	/// </summary>
	void lockingUnlocking(int val)
	{
		for (int i = 0; i < cars.Length; i++){
			if(i == val)
			{
				if(i == curr_car)
				{
					uiBtn[0].SetActive(true);
					uiBtn[2].SetActive(true);
					uiBtn[1].SetActive(false);
					uiBtn[3].SetActive(false);
				}
				else if(i < curr_car)
				{
					uiBtn[0].SetActive(true);
					uiBtn[2].SetActive(false);
					uiBtn[1].SetActive(false);
					uiBtn[3].SetActive(false);
				}
				else if(i > curr_car)
				{
					if(car_price[val] <= current_Cash)
					{
						if(curr_car+1 == index )
						{
							uiBtn[0].SetActive(false);
							uiBtn[1].SetActive(true);
							uiBtn[2].SetActive(false);
							uiBtn[3].SetActive(true);
						}
						else{
							
							uiBtn[0].SetActive(false);
							uiBtn[1].SetActive(false);
							uiBtn[2].SetActive(false);
							uiBtn[3].SetActive(true);
						}
						
						Debug.Log("Car Index = "+ val.ToString()); 
					}
					else
					{
						uiBtn[0].SetActive(false);
						uiBtn[1].SetActive(false);
						uiBtn[2].SetActive(false);
						uiBtn[3].SetActive(true);
					}
				}
			}
		}
	}
	void activatingUiBtns(int val)
	{
		for (int i = 0; i < uiBtn.Length; i++){
			if(i == val)
			{
				uiBtn[i].SetActive(true);
			}
			else{
				uiBtn[i].SetActive(false);
			}
		}
	}
	public void Unlock()
	{
		ad.PlayOneShot(ac);
		current_Cash = current_Cash - car_price[index];
		cash_text.text = current_Cash.ToString();
		PlayerPrefs.SetInt("PlayerScore", current_Cash);
		// Adds one to the unlocked count rather than storing `index`, so the result matches the
		// browsed car only when `index` is `curr_car`+1.
		PlayerPrefs.SetInt("Car",PlayerPrefs.GetInt("Car") + 1);
		curr_car = curr_car +1;
		uiBtn[0].SetActive(true);
		uiBtn[1].SetActive(false);
		uiBtn[2].SetActive(false);
		uiBtn[3].SetActive(false);
	}
	public void select()
	{
		ad.PlayOneShot(ac);
		// Kept in a static field so it survives the scene load.
		selected_car = index;
		Application.LoadLevel("Loading");
	}
	public void Back()
	{
		ad.PlayOneShot(ac);
		Application.LoadLevel(1);
	}
}
