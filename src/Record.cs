/*
 * Holds one entry with a player name, position, best-lap score, insert date and hour, country, and
 * car and part ids. PopulateObject fills it from field and value string pairs. Setting a car name
 * or id resolves mCarId against MainScript.nomesCarrosBD, falling back to 12 for unknown names and
 * ids past the end. The texture, model and icon getters load Unity Resources by that id on demand.
 * Texture and model are cached in fields, while the icon is loaded anew on every call.
 */
using UnityEngine;

public class Record 
{
	private string mDateInsert;
	private string mHourInsert;
	private string mScore;
	private string mName;
	private string mCarModelName;
	private int mCarId;
	private int mEngineId;
	private int mChassiId;
	private int mTireId;
	private string mPosition;		
	private bool mPlayer;
	private string mCountry;


	/// <summary>
	/// Cached after the first load that returns something; a null result leaves the field null, so
	/// the next call tries again.
	/// </summary>
	private Texture2D mCountryTexture;
	private Texture2D mCarTexture;
	private GameObject mCarGameObject;
		
	
	public Record()
	{
		// -1 means no car yet; the car getters check mCarId >= 0 and return their field unchanged
		// until a car is set.
		this.mCarId = -1;
	}
	
	public string GetDateInsert() {
		return mDateInsert;
	}

	public void SetDateInsert(string mDateInsert) {
		this.mDateInsert = mDateInsert;
	}
	
	public void SetHourInsert(string mHourInsert) {
		this.mHourInsert = mHourInsert;
	}

	public string GetHourInsert() {
		return mHourInsert;
	}

	public string GetScore() {
		return mScore;
	}

	public void SetScore(string mScore) {
		this.mScore = mScore;
	}

	public string GetName() {
		return mName;
	}

	public void SetName(string mName) {
		this.mName = mName;
	}

	public string GetCarModelName() {
		return mCarModelName;
	}

	public void SetCarModelName(string mCarModelName) {
		this.mCarModelName = mCarModelName;
		
		// Linear search by exact string match; when no name matches, the loop ends with index
		// equal to the array length.
		int index=0;

		for(index=0;index<MainScript.nomesCarrosBD.Length;index++){
			if(MainScript.nomesCarrosBD[index].Equals(mCarModelName)){
				break;
			}
		}
			
		// Unknown names fall back to car 12; SetCarId then applies its own range check.
		if(index==MainScript.nomesCarrosBD.Length){
			index=12;
		}
		this.SetCarId(index);
	}

	public int GetCarId() {
		return mCarId;
	}

	public void SetCarId(int mCarId) {
		// Ids at or past the end of nomesCarrosBD become 12, so 25 with 20 names gives 12.
		// Negative ids are stored unchanged and stop the car getters from loading. Changing the id
		// does not clear a texture or model already cached.
		if(mCarId >= MainScript.nomesCarrosBD.Length)
			mCarId = 12; 
		this.mCarId = mCarId;
	}

	public int GetEngineId() {
		return mEngineId;
	}

	public void SetEngineId(int mEngineId) {
		this.mEngineId = mEngineId;
	}

	public int GetChassiId() {
		return mChassiId;
	}

	public void SetChassiId(int mChassiId) {
		this.mChassiId = mChassiId;
	}

	public int GetTireId() {
		return mTireId;
	}

	public void SetTireId(int mTireId) {
		this.mTireId = mTireId;
	}

	public string GetPosition() {
		return mPosition;
	}

	public void SetPosition(string mPosition) {
		this.mPosition = mPosition;
	}

	public bool IsPlayer() {
		return mPlayer;
	}

	public void SetPlayer(bool mPlayer) {
		this.mPlayer = mPlayer;
	}
	
	public string GetCountry()
	{
		return mCountry;
	}
	
	public Texture2D GetCountryTexture(string countryCode)
	{
		// Loads only while nothing is cached and mCountry is non-empty. The path is the
		// countryCode argument in lower case, not mCountry, and later calls return the first
		// texture whatever code they pass.
		if(countryCode!=null && this.mCountryTexture==null && this.mCountry!=null && !this.mCountry.Equals(string.Empty))
		{
			countryCode = countryCode.ToLower();
			this.mCountryTexture = (Texture2D)Resources.Load(countryCode, typeof(Texture2D)); 
		}
		
		return this.mCountryTexture;
		
	}
	
	public Texture2D GetCarTexture(string device)
	{
		if(this.mCarTexture == null && this.mCarId >= 0)
		{
			// Ids 0 to 11 have textures, with device appended to the base path; any other id loads
			// nothing.
			switch(this.mCarId)
			{
			case 0: this.mCarTexture = (Texture2D)Resources.Load("cars/Texture/orient" + device, typeof(Texture2D)); 
				break;
			case 1: this.mCarTexture = (Texture2D)Resources.Load("cars/Texture/luxe" + device, typeof(Texture2D)); 
				break;
			case 2: this.mCarTexture = (Texture2D)Resources.Load("cars/Texture/trotter" + device, typeof(Texture2D)); 
				break;
			case 3: this.mCarTexture = (Texture2D)Resources.Load("cars/Texture/snake" + device, typeof(Texture2D)); 
				break;
			case 4: this.mCarTexture = (Texture2D)Resources.Load("cars/Texture/speedX" + device, typeof(Texture2D)); 
				break;
			case 5: this.mCarTexture = (Texture2D)Resources.Load("cars/Texture/stealth" + device, typeof(Texture2D)); 
				break;
			case 6: this.mCarTexture = (Texture2D)Resources.Load("cars/Texture/daytona" + device, typeof(Texture2D)); 
				break;
			case 7: this.mCarTexture = (Texture2D)Resources.Load("cars/Texture/formula" + device, typeof(Texture2D)); 
				break;
			case 8: this.mCarTexture = (Texture2D)Resources.Load("cars/Texture/champion" + device, typeof(Texture2D)); 
				break;
			case 9: this.mCarTexture = (Texture2D)Resources.Load("cars/Texture/cadilac" + device, typeof(Texture2D)); 
				break;
			case 10: this.mCarTexture = (Texture2D)Resources.Load("cars/Texture/dodge" + device, typeof(Texture2D)); 
				break;
			case 11: this.mCarTexture = (Texture2D)Resources.Load("cars/Texture/ford" + device, typeof(Texture2D)); 
				break;
			}
		}
		return this.mCarTexture;
	}
	
	public GameObject GetCarGameObject()
	{
		// Loaded once and cached; GetCarIconeGameObject puts the model back after using the field.
		if(this.mCarGameObject == null && this.mCarId >= 0)
		{
			// Ids 0 to 11 have models; any other id leaves the field as it was.
			switch(this.mCarId)
			{
			case 0: this.mCarGameObject = (GameObject)Resources.Load("cars/Model/orientMODEL", typeof(GameObject)); 
				break;
			case 1: this.mCarGameObject = (GameObject)Resources.Load("cars/Model/luxeMODEL", typeof(GameObject)); 
				break;
			case 2: this.mCarGameObject = (GameObject)Resources.Load("cars/Model/trotterMODEL", typeof(GameObject)); 
				break;
			case 3: this.mCarGameObject = (GameObject)Resources.Load("cars/Model/snakeMODEL", typeof(GameObject)); 
				break;
			case 4: this.mCarGameObject = (GameObject)Resources.Load("cars/Model/speedXMODEL", typeof(GameObject)); 
				break;
			case 5: this.mCarGameObject = (GameObject)Resources.Load("cars/Model/stealthMODEL", typeof(GameObject)); 
				break;
			case 6: this.mCarGameObject = (GameObject)Resources.Load("cars/Model/daytonaMODEL", typeof(GameObject)); 
				break;
			case 7: this.mCarGameObject = (GameObject)Resources.Load("cars/Model/formulaMODEL", typeof(GameObject)); 
				break;
			case 8: this.mCarGameObject = (GameObject)Resources.Load("cars/Model/championMODEL", typeof(GameObject)); 
				break;
			case 9: this.mCarGameObject = (GameObject)Resources.Load("cars/Model/cadilacMODEL", typeof(GameObject)); 
				break;
			case 10: this.mCarGameObject = (GameObject)Resources.Load("cars/Model/dodgeMODEL", typeof(GameObject)); 
				break;
			case 11: this.mCarGameObject = (GameObject)Resources.Load("cars/Model/fordMODEL", typeof(GameObject)); 
				break;
			}
		}


		return this.mCarGameObject;
	}
	
	public GameObject GetCarIconeGameObject()
	{
		// Reloads on every call, with no cache check; the icon goes through mCarGameObject, and the
		// cached model is put back before returning.
		GameObject model = this.mCarGameObject;
		// Ids 0 to 19 have icons. For any other id the field is not touched, so the cached model,
		// possibly null, is returned as the icon.
		if(this.mCarId >= 0)
		{
			switch(this.mCarId)
			{
			case 0: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone orient", typeof(GameObject)); 
				break;
			case 1: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone trotter", typeof(GameObject)); 
				break;
			case 2: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone luxe", typeof(GameObject)); 
				break;
			case 3: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone snake", typeof(GameObject)); 
				break;
			case 4: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone speedX", typeof(GameObject)); 
				break;
			case 5: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone stealth", typeof(GameObject)); 
				break;
			case 6: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone daytona", typeof(GameObject)); 
				break;
			case 7: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone champion", typeof(GameObject)); 
				break;
			case 8: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone formula", typeof(GameObject)); 
				break;
			case 9: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone rita", typeof(GameObject)); 
				break;
			case 10: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone fort", typeof(GameObject)); 
				break;
			case 11: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone lee", typeof(GameObject)); 
				break;
			case 12: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone maranello", typeof(GameObject)); 
				break;
			case 13: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone speedster", typeof(GameObject)); 
				break;
			case 14: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone bugger", typeof(GameObject)); 
				break;
			case 15: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone greaser", typeof(GameObject)); 
				break;
			case 16: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone cabriolet_f", typeof(GameObject)); 
				break;
			case 17: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone cabriolet", typeof(GameObject)); 
				break;
			case 18: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone indy", typeof(GameObject)); 
				break;
			case 19: this.mCarGameObject = (GameObject)Resources.Load("icones carros/icone wing", typeof(GameObject)); 
				break;
			}
		}
		
		GameObject icone = this.mCarGameObject;
		this.mCarGameObject = model;
		return icone;
	}
	
	
	public void SetCountry(string mCountry) {
		this.mCountry = mCountry;
	}

	/// <summary>
	/// Each field name is tested separately and unknown names are ignored. car_name and car_id both
	/// set mCarId, so whichever comes last wins. Numeric fields use int.Parse, which throws on
	/// non-numeric text.
	/// </summary>
	public void PopulateObject(string field, string value)
	{
		if(field.Equals("position")){
			this.SetPosition(value);
		}
		
		if(field.Equals("car_name")){
			this.SetCarModelName(value);
		}
		
		if(field.Equals("car_id")){
			this.SetCarId(int.Parse(value));
		}
		
		if(field.Equals("name")){
			this.SetName(value);
		}
		
		// best_lap is kept as the score string, unparsed.
		if(field.Equals("best_lap")){
			this.SetScore(value);
		}
		
		if(field.Equals("date_insert")){
			this.SetDateInsert(value);
		}
		
		if(field.Equals("hour_insert")){
			this.SetHourInsert(value);
		}
		
		
		if(field.Equals("engine_id")){
			this.SetEngineId(int.Parse(value));
		}
		
		if(field.Equals("chassi_id")){
			this.SetChassiId(int.Parse(value));
		}
		
		if(field.Equals("tire_id")){
			this.SetTireId(int.Parse(value));
		}
		
		if(field.Equals("country")){
			this.SetCountry(value);
		}
		
		// Only the value 1 marks the entry as the player's; any other number clears the flag.
		if(field.Equals("player")){
			if(int.Parse(value) ==1){
				this.SetPlayer(true);
			}
			else{
				this.SetPlayer(false);
			}
		}
	}
}
