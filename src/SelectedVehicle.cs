using UnityEngine;
using EVP;

/// <summary>
/// On the Game Manager: keeps only the car chosen in CarSelection active and hands its controller to
/// the GameManager, before anything looks the car up by its tag.
/// </summary>
public class SelectedVehicle : MonoBehaviour {

	public GameObject[] cars;

	void Awake () {
		for (int i = 0; i < cars.Length; i++) {
			cars[i].SetActive(i == CarSelection.selected_car);
		}
		GetComponent<GameManager>().SetSelectedVehicle(cars[CarSelection.selected_car].GetComponent<VehicleController>());
	}
}
