/*
 * Shows one leaderboard record. It fills the text labels and writes the position with an English
 * ordinal suffix. It sets three stat sliders from the record's car and part IDs. Then it spawns a
 * frozen, disabled copy of the record's car under a pivot, and Update spins that copy slowly. back
 * removes the spawned car and its shadow object, and reports whether there was one.
 */
using UnityEngine;

public class RecordViewer : MonoBehaviour {

	public SpriteText name;
	public SpriteText bestLap;
	public SpriteText date;
	public SpriteText time;

	public SpriteText pos;	
	
	
	public GameObject[] listaDeCarros;
	public GameObject carroMontado;
	
	public GameObject pontoDoCarro;
	
	acelera acc;
	public UISlider grip;
	public UISlider handling;
	public UISlider speed;
	
	static System.Collections.Generic.Dictionary<string,int> ad;
	
	public void UpdateRecordInfo(Record record){
		
		bool isPlayer = record.IsPlayer();
		
		name.Text = record.GetName();
		bestLap.Text = record.GetScore();
		date.Text = record.GetDateInsert();
		time.Text = record.GetHourInsert();
		// Positions 11, 12 and 13 are matched as strings first, because their last digit would
		// otherwise give "st", "nd" or "rd". So "12" gives "12th PLACE", while "22" reaches the
		// default branch, where 22 % 10 = 2 gives "22nd PLACE".
		switch(record.GetPosition()) {
		case "11":
		case "12":
		case "13":
			pos.Text = record.GetPosition () + "th PLACE";
			break;

		default:
			// GetPosition must return digits here, because int.Parse throws a FormatException on
			// anything else.
			switch (int.Parse(record.GetPosition())%10) {
			case 1:
				pos.Text = record.GetPosition () + "st PLACE";
				break;

			case 2:
				pos.Text = record.GetPosition () + "nd PLACE";
				break;

			case 3:
				pos.Text = record.GetPosition () + "rd PLACE";
				break;

			default:
				pos.Text = record.GetPosition () + "th PLACE";
				break;
			}
			break;
		}

		float roda = record.GetTireId();
		float chassi = record.GetChassiId();
		float carro = record.GetCarId();
		float motor = record.GetEngineId();

		// Car IDs 16 to 19 get fixed slider values. Any other ID derives them from the part IDs.
		if (carro == 19){
			speed.Value = 1.0f;
			handling.Value = 0.95f;
			grip.Value = 0.8f;
		}

		else if (carro == 18){
			speed.Value = 0.95f;
			handling.Value = 0.9f;
			grip.Value = 0.9f;
		}

		else if (carro == 17 || carro == 16){
			speed.Value = 0.85f;
			handling.Value = 0.8f;
			grip.Value = 1f;
		}

		else {	
			// The values are floats, so every division is fractional. Example with chassi 2, motor
			// 3, carro 5: (1 + 1 + 3) / 10 / 1.4 ≈ 0.357, plus 5 / 50 = 0.1, gives speed ≈ 0.457.
			// Grip also reads MainScript.Equipamentos entries 5 and 6, not the record.
			speed.Value = (1 + chassi / 2 + motor) / 10 / 1.4f + carro / 50;
			handling.Value = (1 + chassi + motor/2) / 10 / 1.4f + carro / 50;
			grip.Value = (1 + chassi + roda + roda + MainScript.Equipamentos[5]/2 + MainScript.Equipamentos[6]/2) / 18;
		}

		IntanciaCar(record.GetCarId(), record.GetTireId());
	}
	
	/// <summary>
	/// Destroys the previous car and its shadow first, so only one display car exists at a time.
	/// The new car is made kinematic and its acelera is disabled, so neither physics nor driving
	/// logic moves it. CriarRodas then fits the record's tires.
	/// </summary>
	void IntanciaCar(int carID, int rodaID){
		if(acc) Destroy(acc.sombra);
		Destroy(carroMontado);
		
		carroMontado = (GameObject) Instantiate(listaDeCarros[carID],pontoDoCarro.transform.position, pontoDoCarro.transform.localRotation);
		
		carroMontado.rigidbody.isKinematic = true;
		
		carroMontado.transform.parent = pontoDoCarro.transform;
		
		acc = carroMontado.GetComponent<acelera>();
		acc.onlinemode = true;
		acc.player = true;
		acc.enabled = false;
		
		acc.CriarRodas(rodaID);
		}
		
		void Update(){
			if(carroMontado) {
				// The rotation step scales with Time.deltaTime, so the spin speed does not depend
				// on frame rate.
				carroMontado.transform.RotateAround(pontoDoCarro.transform.up, Time.deltaTime / 6);
			}
		}
		
		/// <summary>
		/// Returns true when a car was shown and has been removed, and false when there was nothing
		/// to close.
		/// </summary>
		public bool back() {
			if(carroMontado) {
				if(acc) Destroy(acc.sombra);
				Destroy(carroMontado);
			
				return true;
			}
			
			return false;
		}
	}
