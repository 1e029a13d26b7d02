/*
 * Runs the garage menu. It shows a spinning preview of the equipped car and lets the player buy
 * and equip bodies, chassis, engines and wheels with coins, then saves everything when leaving.
 * Ownership flags and the Equipamentos slots live in static MainScript arrays: the Buy methods set
 * ownership flags, and the Equip methods write Equipamentos and call IntanciaCar to rebuild the
 * preview. Each frame, Update reads the open panels to refresh prices, BUY/EQUIP labels and the
 * stat sliders, and routes Escape. Stored prices carry a random offset added in Start, so every
 * price read subtracts camuflagemPreco again.
 */
using UnityEngine;

public class Garage : MonoBehaviour {

public UIPanelManager panelManager;
public UISlider grip;
public UISlider handling;
public UISlider speed;

public UIPanelManager carpanel;
public SpriteText precoCar;
public SpriteText equipCar;
public GameObject BuyCarButton;
public SpriteText buyCar;
public GameObject unlockCar;

public UIPanelManager wheelpanel;
public SpriteText precoWheel;
public SpriteText equipWheel;
public SpriteText buyWheel;
public GameObject unlockWheel;

public UIPanelManager motorpanel;
public SpriteText precoMotor;
public SpriteText equipMotor;
public SpriteText buyMotor;
public GameObject unlockMotor;

public UIPanelManager chassipanel;
public SpriteText precoChassi;
public SpriteText equipChassi;
public SpriteText buyChassi;
public GameObject unlockChassi;

public UIPanelManager Coinspanel;
public SpriteText precoCoins;
public SpriteText Coins;
public MenuStore menuStore;
public SpriteText warnMsg;

public GameObject CarroPlayer;
public GameObject atual;
public GameObject[] carrosplayers;

/// <summary>
/// The acelera component of the current preview car. It is null until the first IntanciaCar; after
/// that, its sombra is destroyed on each rebuild.
/// </summary>
acelera acc;
/// <summary>
/// Name of the panel BackB returns to. It is set just before "NO MONEY" or "BUYING NOTIFICATION" is
/// shown.
/// </summary>
string painelAnterior;

    public GameObject UnlockInPopUp, PopUpMessage, PopUpBack;

    /// <summary>
    /// Car prices indexed by body (carenagem) index, 20 entries. Entries 0-2 and 16-19 are zero,
    /// and BuyCarro refuses bodies above 15.
    /// </summary>
    uint[] precoCarros = new uint[]{0, 0, 0, 40000, 60000, 70000, 90000, 200000, 300000, 500000, 500000, 500000, 500000, 500000, 500000, 500000, 0, 0, 0, 0};
    /// <summary>
    /// Coin pack prices, read by setprice with the coins panel index minus one.
    /// </summary>
    uint[] precoMoedas = new uint[]{30000, 70000, 160000, 350000, 1000000, 2000000};
    /// <summary>
    /// One price table shared by chassis, engines and wheels, indexed by panel index minus one.
    /// </summary>
    uint[] precoOutros = new uint[]{0, 3000, 10000, 25000, 50000, 55000};
    /// <summary>
    /// Random offset added to all three price tables in Start. Every price read subtracts it, so
    /// the amounts shown and charged equal the base values written above.
    /// </summary>
    private uint camuflagemPreco;
    /// <summary>
    /// Sets the layer on obj and, through recursion, on every descendant transform.
    /// </summary>
    void SetLayerRecursively(GameObject obj, int newLayer)
    {
        obj.layer = newLayer;
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }
    
    /// <summary>
    /// Runs once per garage load. It builds the preview first, then marks the first three bodies
    /// and the first chassis, engine and wheel as owned, so these are owned whatever the saved data
    /// says.
    /// </summary>
    void Start() {
        IntanciaCar();

    MainScript.Carenagem[0] = true;
    MainScript.Carenagem[1] = true;
    MainScript.Carenagem[2] = true;
    MainScript.Chassi[0] = true;
    MainScript.Motor[0] = true;
    MainScript.Roda[0] = true;
        audio.volume = MainScript.volumemusic;
        // Random.Range with ints excludes its upper bound, so this gives 2..7 hundreds, 1..6 tens
        // and 1..8 units, a total of 211 to 778. For example, draws of 3, 2 and 5 give 325, and
        // car 3 is then stored as 40325.
        camuflagemPreco = (uint)(UnityEngine.Random.Range(2, 8) * 100 + UnityEngine.Random.Range(1, 7) * 10 + UnityEngine.Random.Range(1, 9));
        for (int i = 0; i < precoCarros.Length; i++)
        {
            precoCarros[i] += camuflagemPreco;
        }
        for (int i = 0; i < precoMoedas.Length; i++)
        {
            precoMoedas[i] += camuflagemPreco;
        }
        for (int i = 0; i < precoOutros.Length; i++)
        {
            precoOutros[i] += camuflagemPreco;
        }
	}

    /// <summary>
    /// Rebuilds the preview. It destroys the previous car and its sombra, instantiates the prefab
    /// for body Equipamentos[0] at CarroPlayer's pose, and parents it to CarroPlayer so the
    /// rotation in Update spins it. The kinematic rigidbody keeps physics from moving it.
    /// </summary>
    public void IntanciaCar(){
       if(acc != null)
            Destroy(acc.sombra);
       Destroy(atual);
       atual = (GameObject) Instantiate(carrosplayers[MainScript.Equipamentos[0]],CarroPlayer.transform.position,CarroPlayer.transform.localRotation);
        atual.rigidbody.isKinematic = true;
        atual.transform.parent = CarroPlayer.transform;
        acc = atual.GetComponent<acelera>();
        // Flags the preview as a player car and tells it which body it carries.
        acc.onlinemode = true;
        acc.player = true;
        acc.carenagem = MainScript.Equipamentos[0];
   }

    /// <summary>
    /// Panel indexes start at 1, so entry index-1 is shown, and an index past the end is clamped to
    /// the last entry. For example, coins panel 7 shows precoMoedas[5]. After the offset is
    /// removed, a zero price reads "FREE".
    /// </summary>
    void setprice(SpriteText preco, int index, uint[] pr)
    {
        if(index > pr.Length)
        {
            index = pr.Length;
        }
        uint valorpreco = pr[index - 1] - camuflagemPreco;
        preco.Text = valorpreco > 0 ? string.Empty + valorpreco : "FREE";
    }

    /// <summary>
    /// Shows BUY or BOUGHT from the ownership flag b[index], and EQUIP or EQUIPED by comparing
    /// index with Equipamentos slot equipindex; the true case is drawn green. The unlock button is
    /// always moved to local z -200.
    /// </summary>
    void setLabels(SpriteText buy, SpriteText equipCar, bool[] b, int index, int equipindex, GameObject btnUnlock, bool showUnlockInAll)
    {
        buy.Text = b[index] ? "BOUGHT" : "BUY";
        buy.color = b[index] ? Color.green : Color.white;
        equipCar.Text = MainScript.Equipamentos[equipindex] == index ? "EQUIPED" : "EQUIP";
        equipCar.color = MainScript.Equipamentos[equipindex] == index ? Color.green : Color.white;
        Vector3 vAdd = btnUnlock.transform.localPosition;
        vAdd.z = -200;
        btnUnlock.transform.localPosition = vAdd;
    }

	/// <summary>
	/// Each frame this spins the preview, previews stats for the item being browsed, refreshes
	/// price and label text for each open sub-panel, routes Escape, shows the coin balance and
	/// moves the stat sliders along z.
	/// </summary>
	void Update () {
        if (CarroPlayer)
        {
            CarroPlayer.transform.RotateAround(atual.transform.up, Time.deltaTime / 6);
            menuStore.processList = true;
        }

        // Starts from the equipped parts. The switch then swaps in the item currently browsed, so
        // the sliders preview it before purchase.
        float roda = MainScript.Equipamentos[4];
        float chassi = MainScript.Equipamentos[1];
        float carro = MainScript.Equipamentos[0];
        float motor = MainScript.Equipamentos[8];
        switch (panelManager.CurrentPanel.index)
        {
            case 2:
                // Car panels 1-16 map straight to bodies 0-15; later panels map through
                // ArrumaPaineisCarros.carenagemID, so panel 17 uses carenagemID[0]-1. The car
                // block below, SetCar and BuyCarro use the same mapping.
                if(carpanel.CurrentPanel.index < 17)
                    carro  = carpanel.CurrentPanel.index - 1;
                else
                    carro = ArrumaPaineisCarros.carenagemID[carpanel.CurrentPanel.index - 17] - 1;
                break;
            case 3:
                chassi = chassipanel.CurrentPanel.index - 1;
                break;
            case 4:
                motor = motorpanel.CurrentPanel.index - 1;
                break;
            case 5:
                roda = wheelpanel.CurrentPanel.index - 1;
                break;
        }

        // Bodies 16 to 19 have fixed stats; every other body derives its stats from the parts.
        if (carro == 19)
        {
            speed.Value = 1.0f;
            handling.Value =  0.95f;
            grip.Value = 0.8f;
        }
        else if (carro == 18)
        {
            speed.Value =  0.95f;
            handling.Value = 0.9f;
            grip.Value = 0.9f;
        }
        else if (carro == 17 || carro == 16)
        {
            speed.Value = 0.85f;
            handling.Value = 0.8f;
            grip.Value = 1.0f;
        }
        else
        {
            // Worked example: chassis 1, engine 2 and body 3 give speed (1+0.5+2)/10/1.4 + 0.06 =
            // 0.31 and handling (1+1+1)/10/1.4 + 0.06 ≈ 0.27.
            speed.Value = ((1.0f + (chassi / 2f) + motor) / 10f) / 1.4f + (carro / 50f);
            handling.Value =  ((1.0f + (chassi) + (motor / 2f)) / 10f) / 1.4f + (carro / 50f);
            // Equipamentos[5] and [6] are ints, so /2 drops the remainder. For example chassis 1 and
            // wheel 2 give (1+1+4)/18 ≈ 0.33.
            grip.Value = (1.0f + chassi + roda + roda + MainScript.Equipamentos[5] / 2 + MainScript.Equipamentos[6] / 2) / 18.0f;
        }

        // True when Escape was pressed this frame. Each panel block that acts on it clears it, so
        // later blocks and the fallback check below don't also switch panels.
        bool voltar = false;
        if (Input.GetKeyDown(KeyCode.Escape))
            voltar = true;

        // On the GARAGE panel, Escape leaves the scene through Back.
        if (panelManager.CurrentPanel.name == "GARAGE")
        {
            if (voltar)
                Back();
        }

        if (carpanel.CurrentPanel) {
            setprice(precoCar, carpanel.CurrentPanel.index, this.precoCarros);
            if (carpanel.CurrentPanel.index < 17)
                setLabels(buyCar, equipCar, MainScript.Carenagem, carpanel.CurrentPanel.index - 1, 0, unlockCar, true);
            else
                setLabels(buyCar, equipCar, MainScript.Carenagem, ArrumaPaineisCarros.carenagemID[carpanel.CurrentPanel.index - 17] - 1, 0, unlockCar, true);

            if (voltar)
            {
                panelManager.BringIn("GARAGE");
                voltar = false;
            }
        }
        if (wheelpanel.CurrentPanel) {
            setprice(precoWheel, wheelpanel.CurrentPanel.index, this.precoOutros);
            setLabels(buyWheel, equipWheel, MainScript.Roda, wheelpanel.CurrentPanel.index - 1, 4, unlockWheel, false);
            if (voltar)
            {
                panelManager.BringIn("GARAGE");
                voltar = false;
            }
        }
        if (motorpanel.CurrentPanel) {
            setprice(precoMotor, motorpanel.CurrentPanel.index, this.precoOutros);
            setLabels(buyMotor, equipMotor, MainScript.Motor, motorpanel.CurrentPanel.index - 1, 8, unlockMotor, false);
            if (voltar)
            {
                panelManager.BringIn("GARAGE");
                voltar = false;
            }
        }
        if (chassipanel.CurrentPanel) {
            setprice(precoChassi, chassipanel.CurrentPanel.index, this.precoOutros);
            setLabels(buyChassi, equipChassi, MainScript.Chassi, chassipanel.CurrentPanel.index - 1, 1, unlockChassi, false);
            if (voltar)
            {
                panelManager.BringIn("GARAGE");
                voltar = false;
            }
        }
        // Escape in the coin packs returns to "FREE COINS" rather than to GARAGE.
        if (Coinspanel.CurrentPanel) {
            setprice(precoCoins, Coinspanel.CurrentPanel.index, this.precoMoedas);
            if (voltar)
            {
                panelManager.BringIn("FREE COINS");
                voltar = false;
            }
        }
        // Fallback for panels 6 to 9 when no sub-panel block has already consumed Escape.
        if (voltar)
        {
            if (panelManager.CurrentPanel.index == 9 // LIKE CARRO
                    || panelManager.CurrentPanel.index == 8 // COIN
                    || panelManager.CurrentPanel.index == 6 // MOTOR, CHASSI & RODA
                    || panelManager.CurrentPanel.index == 7)// MOTOR, CHASSI & RODA
            {
                panelManager.BringIn("GARAGE");
                voltar = false;
            }
        }
       
        Coins.Text = MainScript.getGrana().ToString();
        Vector3 vPos3D = speed.transform.parent.position;
        // Puts the stat sliders' parent at z -300 on panels 1 and 6-9, and at -130 on every other
        // panel.
        vPos3D.z = panelManager.CurrentPanel.index == 1 //GARAGE
                        || panelManager.CurrentPanel.index == 6 // MOTOR, CHASSI & RODA
                        || panelManager.CurrentPanel.index == 7 // MOTOR, CHASSI & RODA
                        || panelManager.CurrentPanel.index == 8 // COINS
                        || panelManager.CurrentPanel.index == 9 // LIKE CARRO
                       ? -300 : -130;
        speed.transform.parent.position = vPos3D;
	}
    
    /// <summary>
    /// Saves Equipamentos, the four ownership arrays and the coin count to player prefs, then sets
    /// LoadingManager.nextLevel to "Menu" before loading the MainScript.loading scene.
    /// </summary>
    void Back(){
        PlayerPrefsX.SetIntArray("Equipamentos",MainScript.Equipamentos);
        PlayerPrefsX.SetBoolArray("Carenagem",MainScript.Carenagem);
        PlayerPrefsX.SetBoolArray("Chassi",MainScript.Chassi);
        PlayerPrefsX.SetBoolArray("Roda",MainScript.Roda);
        PlayerPrefsX.SetBoolArray("Motor",MainScript.Motor);
        PlayerPrefs.SetInt("grana", (int)MainScript.getGrana());
		LoadingManager.nextLevel = "Menu";
        Application.LoadLevel(MainScript.loading);
    }

    /// <summary>
    /// Equips the browsed body only if it is owned, using the same panel-to-body mapping as Update,
    /// then rebuilds the preview.
    /// </summary>
    void SetCar(){
        if (carpanel.CurrentPanel.index < 17)
        {
            if (!MainScript.Carenagem[carpanel.CurrentPanel.index - 1])
            {
                return;
            }
            MainScript.Equipamentos[0] = carpanel.CurrentPanel.index - 1;
        }
        else
        {
            if (!MainScript.Carenagem[ArrumaPaineisCarros.carenagemID[carpanel.CurrentPanel.index - 17] - 1])
            {
                return;
            }
            MainScript.Equipamentos[0] = ArrumaPaineisCarros.carenagemID[carpanel.CurrentPanel.index - 17] - 1;
        }
        IntanciaCar();
    }
    /// <summary>
    /// EquipChassi, EquipWheel and EquipEngine follow one pattern. Each writes slot 1, 4 or 8 of
    /// Equipamentos only when the browsed part is owned, then rebuilds the preview.
    /// </summary>
    void EquipChassi() {
        if (!MainScript.Chassi[chassipanel.CurrentPanel.index - 1])
        {
            return;
        }
        MainScript.Equipamentos[1] = chassipanel.CurrentPanel.index - 1;
        IntanciaCar();
    }
    void EquipWheel() {
        if (!MainScript.Roda[wheelpanel.CurrentPanel.index - 1])
        {
            return;
        }
        MainScript.Equipamentos[4] = wheelpanel.CurrentPanel.index - 1;
        IntanciaCar();
    }
    void EquipEngine() {
        if (!MainScript.Motor[motorpanel.CurrentPanel.index - 1])
        {
            return;
        }
        MainScript.Equipamentos[8] = motorpanel.CurrentPanel.index - 1;
        IntanciaCar();
    }
    /// <summary>
    /// Costs 10 coins for each point that Equipamentos[7] is below 100. For example, at 40 it costs
    /// 600 coins and sets the slot to 100. It does nothing when the player has too few coins.
    /// </summary>
    void Refill(){
        uint newpreco = (uint)((100 - MainScript.Equipamentos[7]) * 10);
        if (newpreco <= MainScript.getGrana()){
            MainScript.subFromGrana(newpreco);
            MainScript.Equipamentos[7] = 100;
        }
    }
    void Buy(){
        panelManager.BringIn("BUY COINS");
    }
    /// <summary>
    /// Passes the coins panel index to menuStore.BuyItem. When that returns true, it remembers the
    /// current panel for BackB and shows the notification.
    /// </summary>
    void BuyCoins()
    {
        if (menuStore.BuyItem(Coinspanel.CurrentPanel.index))
        {
            painelAnterior = panelManager.CurrentPanel.name;
            panelManager.BringIn("BUYING NOTIFICATION");
        }
    }

    void FreeCoin(){
        panelManager.BringIn("FREE COINS");
    }

    int featuredAppOfferCounter;

    /// <summary>
    /// Opens the Tapjoy offers on every call. The featured full-screen app is tried only when the
    /// counter is zero, and once one has been shown the next five calls skip it.
    /// </summary>
    void GetFree(){
        print("show offers");

        TapjoyManager.GetInstance().ShowOffers();
        if (featuredAppOfferCounter == 0)
        {
            if (TapjoyManager.GetInstance().ShowFeaturedAppFullScreen())
                featuredAppOfferCounter = 5;
        }
        else
            featuredAppOfferCounter--;
    }

    /// <summary>
    /// Returns at once for a body that is owned or above 15. Otherwise it charges the base price
    /// (stored price minus the offset) and marks the body owned; if the player has too few coins,
    /// it remembers the panel and shows "NO MONEY".
    /// </summary>
    void BuyCarro()
    {
        int carro = carpanel.CurrentPanel.index < 17 ? carpanel.CurrentPanel.index - 1 : ArrumaPaineisCarros.carenagemID[carpanel.CurrentPanel.index - 17] - 1;
        if (MainScript.Carenagem[carro] || carro > 15)
        {
            return;
        }
        if (MainScript.getGrana() >= (precoCarros[carro] - camuflagemPreco))
        {
            MainScript.subFromGrana(precoCarros[carro] - camuflagemPreco);
            MainScript.Carenagem[carro] = true;
        }
        else
        {
            painelAnterior = panelManager.CurrentPanel.name;
            panelManager.BringIn("NO MONEY");
        }
    }
    
    /// <summary>
    /// BuyChassi, BuyEngine and BuyWheel follow BuyCarro's pattern, using precoOutros indexed by
    /// panel index minus one.
    /// </summary>
    void BuyChassi() {
        int chassi = chassipanel.CurrentPanel.index - 1;
        if (MainScript.Chassi[chassi])
        {
            return;
        }
        if (MainScript.getGrana() >= (precoOutros[chassi] - camuflagemPreco))
        {
            MainScript.subFromGrana(precoOutros[chassi] - camuflagemPreco);
            MainScript.Chassi[chassi] = true;
        }
        else
        {
            painelAnterior = panelManager.CurrentPanel.name;
            panelManager.BringIn("NO MONEY");
        }
    }

    void BuyEngine() {
        int motor = motorpanel.CurrentPanel.index - 1;
        if (MainScript.Motor[motor])
        {
            return;
        }
        if (MainScript.getGrana() >= (precoOutros[motor] - camuflagemPreco))
        {
            MainScript.subFromGrana(precoOutros[motor] - camuflagemPreco);
            MainScript.Motor[motor] = true;
        }
        else
        {
            painelAnterior = panelManager.CurrentPanel.name;
            panelManager.BringIn("NO MONEY");
        }
    }

    void BuyWheel(){
        int roda = wheelpanel.CurrentPanel.index - 1;
        if (MainScript.Roda[roda])
        {
            return;
        }
        if (MainScript.getGrana() >= (precoOutros[roda] - camuflagemPreco))
        {
            MainScript.subFromGrana(precoOutros[roda] - camuflagemPreco);
            MainScript.Roda[roda] = true;
        }
        else
        {
            painelAnterior = panelManager.CurrentPanel.name;
            panelManager.BringIn("NO MONEY");
        }
    }

    /// <summary>
    /// When a body above 15 is equipped, puts the warning text on the "EARNED COINS" panel and
    /// brings that panel in.
    /// </summary>
    void ChecaCarro()
    {
        if (MainScript.Equipamentos[0] > 15)
        {
            warnMsg.Text = "THIS CAR DOES NOT\nALLOW CUSTOMIZATIONS.";
            panelManager.BringIn("EARNED COINS");
        }
    }


    /// <summary>
    /// Returns to the panel stored in painelAnterior by BuyCoins or by a failed purchase.
    /// </summary>
    public void BackB()
    {
        panelManager.BringIn(painelAnterior);
    }
}
