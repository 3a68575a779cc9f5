/*
 * Drives a character-browsing screen. Start fills characterNames from the mission list, and the
 * Move methods step a wrapping index and call UpdateCharacterInfo, which rebuilds the preview
 * character from a Resources prefab and sets the labels and buttons from the player's unlocked and
 * achieved lists. Update then runs three separate loops on that preview: a one-time request for
 * the character's record through the social manager, a repeating shoulder spin through the
 * prefab's hinge motors, and, after UnlockCharacter, a shrink-grow-shrink reveal that drives a
 * flash shader value and the background alpha. The same index is used for missionData.missions, so
 * characterNames and missions must stay in the same order. Ad and purchase results come back
 * through UpdateInfo, which refreshes the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fabric;

public class ImageAnimation : MonoBehaviour {

    public Image image;
    public Text descriptionText;
    public Text characterNameText;

    public Button watchAdButton;
    public Button unlockButton;
    public Button dukeButton;
    public Button facebookButton;
    public Text facebookText;
    public Button playButton;
    public Button buyWithIAPButton;

    public GameObject sparkles;
    public GameObject sparkles2;

    public Material flashMaterial;

    public Image bgImage;

    [HideInInspector]
    public GameObject selectedCharacter;

    [HideInInspector]
    public string characterName = string.Empty;
    /// <summary>
    /// Set by UpdateCharacterInfo for purchase missions and read by BuyCharacter when the button is
    /// clicked, because the click listener takes no argument.
    /// </summary>
    private string characterToBuy = string.Empty;

    [HideInInspector]
    public string[] characterNames;
    /// <summary>
    /// Index into both characterNames and missionData.missions; the Move methods keep it in
    /// 0..Length-1 by wrapping.
    /// </summary>
    public int currentCharacterIndex;

    public float timeBetweenFrames = 0.1f;
    public float scaleSpeed = 0.05f;

    public Text recordText;

    /// <summary>
    /// Copied from the preview prefab's controller each time a character is built, so Update only
    /// spins the joints of the current preview.
    /// </summary>
    private HingeJoint2D[] shoulderJoints;
    private bool startRotatingShoulders = false;

    /// <summary>
    /// Seconds since the preview was built or the last spin ended. It gates the record request
    /// (above 0.5) and the next spin (above 4).
    /// </summary>
    private float chillTime = 0f;
    private float turnClockwiseTime = 0f;

    /// <summary>
    /// Reveal animation phases, which Update runs in this order: down first, then up, then down.
    /// ScaleAndFlashCharacter starts the chain.
    /// </summary>
    private bool scaleCharacterDownFirst = false;
    private bool scaleCharacterUp = false;
    private bool scaleCharacterDown = false;
    private float flashAmount = 0f;

    /// <summary>
    /// Becomes true once a record request has been sent for the current character.
    /// UpdateCharacterInfo clears it, so each new preview asks once.
    /// </summary>
    private bool fetchingRecord = false;

    // Use this for initialization
    void Start () {

        // Builds the name list in mission order, so characterNames[i] is the prize of missions[i];
        // every later lookup by currentCharacterIndex relies on this.
        int numMissions = Toolbox.Instance.missionData.missions.Count;
        characterNames = new string[numMissions];
        for( int i = 0; i < characterNames.Length; i++ )
        {
            characterNames[i] = Toolbox.Instance.missionData.missions[i].prizeCharacterName;
        }

        // The first build passes false, which leaves the preview's child bodies static.
        UpdateCharacterInfo( false );

        TogglePlayButton();
    }
	
	// Update is called once per frame
	void Update () {

        chillTime += Time.deltaTime;

        // Sends one request per preview, only after half a second and only once a login has
        // succeeded; the reply arrives later through recordReceived.
        if( chillTime > 0.5f &&
            !fetchingRecord &&
            !characterName.Equals(string.Empty) &&
            Toolbox.Instance.socialManager.loginSuccessful )
        {
            Toolbox.Instance.socialManager.GetHighScoreForCharacter( characterName );
            fetchingRecord = true;
            Debug.Log( "Fetch Record started" );
        }

        // The flag is cleared after reading, so the text is written once per reply. While no
        // request is pending, the placeholder is shown instead.
        if( Toolbox.Instance.socialManager.recordReceived )
        {
            recordText.text = "Record\n" + Toolbox.Instance.socialManager.recordForSelectedCharacter;
            Toolbox.Instance.socialManager.recordReceived = false;
            Debug.Log( "Record found" );
        }
        else if( !fetchingRecord &&
                 !recordText.text.Equals("Record\n???") )
        {
            recordText.text = "Record\n???";
        }

        // Spin cycle: after 4 s of chill the motors turn on, and after 4 more seconds they turn
        // off and chillTime is set to -4, so the next spin waits 8 s. For example, a spin starts
        // at 4 s, stops at 8 s, and the next one starts at 16 s.
        if( startRotatingShoulders )
        {
            turnClockwiseTime += Time.deltaTime;

            if( turnClockwiseTime > 4f )
            {
                for( int i = 0 ; i < shoulderJoints.Length ; i++ )
                {
                    shoulderJoints[i].useMotor = false;
                    // Takes back the 30% raise, so the next spin raises the prefab's torque again.
                    JointMotor2D rest = shoulderJoints[i].motor;
                    rest.maxMotorTorque /= 1.3f;
                    shoulderJoints[i].motor = rest;
                }

                turnClockwiseTime = 0f;
                startRotatingShoulders = false;
                chillTime = -4f;
            }
        }
        else if( chillTime > 4f && !startRotatingShoulders )
        {
            for( int i = 0 ; i < shoulderJoints.Length ; i++ )
            {
                JointMotor2D turnClockwise;
                turnClockwise = new JointMotor2D();
                // Abs gives every joint a non-negative motor speed whatever sign the prefab used,
                // so all joints turn the same way. Limits are dropped so the arms can make full
                // turns.
                turnClockwise.motorSpeed = Mathf.Abs(shoulderJoints[i].motor.motorSpeed);
                turnClockwise.maxMotorTorque = shoulderJoints[i].motor.maxMotorTorque*1.3f;

                shoulderJoints[i].motor = turnClockwise;
                shoulderJoints[i].useLimits = false;

                shoulderJoints[i].useMotor = true;
            }

            startRotatingShoulders = true;
        }

        // factor = scaleSpeed / 0.5. With the default 0.05 that is 0.1 per frame, so the flash
        // reaches full and the background alpha drops by 1 within ten frames. The steps are per
        // frame and not scaled by deltaTime, so the length of the reveal depends on the frame
        // rate.
        float factor = 1f / ( 0.5f / scaleSpeed );
        if( scaleCharacterDownFirst )
        {
            // Shrinks from the scale of 2 set at build time; at 0.05 per frame it drops below 1.5
            // after about eleven frames.
            selectedCharacter.transform.localScale = new Vector3(
                selectedCharacter.transform.localScale.x - scaleSpeed,
                selectedCharacter.transform.localScale.y - scaleSpeed,
                selectedCharacter.transform.localScale.z );

            if( selectedCharacter.transform.localScale.x < 1.5f )
            {
                scaleCharacterUp = true;
                scaleCharacterDownFirst = false;
            }
        }
        else if( scaleCharacterUp )
        {
            // Grows back past 2 (about twelve frames from 1.45 at 0.05) while raising the flash
            // amount and fading the background.
            selectedCharacter.transform.localScale = new Vector3(
                selectedCharacter.transform.localScale.x + scaleSpeed,
                selectedCharacter.transform.localScale.y + scaleSpeed,
                selectedCharacter.transform.localScale.z );

            flashAmount += factor;
            if( flashAmount > 1f ){ flashAmount = 1f; }
            // Only direct children get the value; these are the renderers that
            // ScaleAndFlashCharacter gave the flash material.
            for( int i = 0; i < selectedCharacter.transform.childCount; i++ )
            {
                SpriteRenderer spriteRenderer = selectedCharacter.transform.GetChild(i).GetComponent<SpriteRenderer>();
                if( spriteRenderer != null )
                {
                    spriteRenderer.material.SetFloat( "_FlashAmount", flashAmount );
                }
            }

            bgImage.color = new Color( 0f, 0f, 0f, bgImage.color.a - factor );

            if( selectedCharacter.transform.localScale.x > 2f )
            {
                scaleCharacterUp = false;
                scaleCharacterDown = true;
            }

            // Paints every sprite white each frame, replacing the black silhouette that
            // UnlockCharacter drew just before, so the character appears during the flash.
            SetCharacterVisibility( selectedCharacter.transform, true, false );
        }
        else if( scaleCharacterDown )
        {
            selectedCharacter.transform.localScale = new Vector3(
                selectedCharacter.transform.localScale.x - scaleSpeed,
                selectedCharacter.transform.localScale.y - scaleSpeed,
                selectedCharacter.transform.localScale.z );

            // The last phase uses a faster rate, 0.05 / 0.3 ≈ 0.167 per frame, so the flash fades
            // out in about six frames while the scale falls toward 1.7.
            factor = 1f / ( 0.3f / scaleSpeed );

            flashAmount -= factor;
            if( flashAmount < 0f ){ flashAmount = 0f; }
            for( int i = 0; i < selectedCharacter.transform.childCount; i++ )
            {
                SpriteRenderer spriteRenderer = selectedCharacter.transform.GetChild(i).GetComponent<SpriteRenderer>();
                if( spriteRenderer != null )
                {
                    spriteRenderer.material.SetFloat( "_FlashAmount", flashAmount );
                }
            }

            bgImage.color = new Color( 0f, 0f, 0f, bgImage.color.a + factor );

            // At the end the scale is snapped to exactly 1.7 and physics are turned back on. The
            // background and flash are set to fixed resting values, so rounding in the per-frame
            // steps leaves no drift.
            if( selectedCharacter.transform.localScale.x <= 1.7f )
            {
                selectedCharacter.transform.localScale = new Vector3( 1.7f, 1.7f, 1.7f );

                scaleCharacterDown = false;
                EnableCharacterPhysics( 
                    true );
                bgImage.color = new Color( 0f, 0f, 0f, 160f/255f );
                for( int i = 0; i < selectedCharacter.transform.childCount; i++ )
                {
                    SpriteRenderer spriteRenderer = selectedCharacter.transform.GetChild(i).GetComponent<SpriteRenderer>();
                    if( spriteRenderer != null )
                    {
                        spriteRenderer.material.SetFloat( "_FlashAmount", 0f );
                    }
                }
            }
        }
	}

    public void MoveToNextCharacter()
    {
        currentCharacterIndex++;
        // Wraps forward: with five names, index 4 goes to 0.
        if( currentCharacterIndex >= characterNames.Length ){ 
            currentCharacterIndex = 0; 
        }

        UpdateCharacterInfo(true);
        TogglePlayButton();
        EventManager.Instance.PostEvent( "Menu/Browse" );
    }

    public void MoveToPreviousCharacter()
    {
        currentCharacterIndex--;
        // Wraps backward: index 0 goes to Length - 1.
        if( currentCharacterIndex < 0 ){ 
            currentCharacterIndex = ( characterNames.Length - 1 ); 
        }

        UpdateCharacterInfo(true);
        TogglePlayButton();
        EventManager.Instance.PostEvent( "Menu/Browse" );
    }

    /// <summary>
    /// Play is allowed only for names in unlockedCharacters, and the button pulses while it can be
    /// used.
    /// </summary>
    public void TogglePlayButton()
    {
        bool alreadyAchieved = false;
        for(int i = 0; i < Toolbox.Instance.playerDataObject.unlockedCharacters.Count; i ++)
        {
            if( Toolbox.Instance.playerDataObject.unlockedCharacters[i].Equals( characterNames[currentCharacterIndex] ))
            {
                alreadyAchieved = true;
            }
        }

        if( alreadyAchieved )
        {
            playButton.interactable = true;
            playButton.GetComponent<PulseBehaviour>().Pulse();
        }
        else
        {
            playButton.interactable = false;
            playButton.GetComponent<PulseBehaviour>().StopPulse();
        }
    }

    /// <summary>
    /// Rebuilds the whole screen for currentCharacterIndex; physicsEnabled chooses dynamic or
    /// static bodies for the new preview's children.
    /// </summary>
    private void UpdateCharacterInfo( bool physicsEnabled )
    {
        // Resets the per-preview state so the new character gets its own record request and starts
        // its spin timer from zero.
        fetchingRecord = false;

        startRotatingShoulders = false;
        chillTime = 0f;
        turnClockwiseTime = 0f;

        characterName = characterNames[currentCharacterIndex];

        // Despite its name, this checks unlockedCharacters. An unlocked character shows its real
        // name and flavor text; a locked one shows the mission text and ??? instead.
        bool alreadyAchieved = false;
        for(int i = 0; i < Toolbox.Instance.playerDataObject.unlockedCharacters.Count; i ++)
        {
            if( Toolbox.Instance.playerDataObject.unlockedCharacters[i].Equals( characterName ))
            {
                alreadyAchieved = true;
            }
        }

        if( alreadyAchieved )
        {
            descriptionText.text = Toolbox.Instance.missionData.missions[currentCharacterIndex].flavorText;
            characterNameText.text = ToUpperFirstLetter(characterName);

            if( characterName.Equals( "duke" ) )
            {
                characterNameText.text = ToUpperFirstLetter( "Duke Dashington" );
                descriptionText.text = string.Empty;
            }

            if( characterName.Equals( "troubadour" ) )
            {
                descriptionText.text = string.Empty;

                if( Toolbox.Instance.playerDataObject.likedUsOnFacebook )
                {
                    facebookText.text = "Thanks for liking us, Fool!";
                }
            }
        }
        else
        {
            descriptionText.text = Toolbox.Instance.missionData.missions[currentCharacterIndex].GetMissionDescription();
            characterNameText.text = "???";

            // Ad and purchase missions move the mission text into the name field and clear the
            // description.
            if(Toolbox.Instance.missionData.missions[currentCharacterIndex].missionType == Mission.MissionType.watchAd){
                descriptionText.text = string.Empty;
                characterNameText.text = Toolbox.Instance.missionData.missions[currentCharacterIndex].GetMissionDescription();
            }

            if(Toolbox.Instance.missionData.missions[currentCharacterIndex].missionType == Mission.MissionType.buyWithIAP){
                descriptionText.text = string.Empty;
                characterNameText.text = Toolbox.Instance.missionData.missions[currentCharacterIndex].GetMissionDescription();
            }
        }

        // A name that is in achievedCharacters but not in unlockedCharacters has met its mission
        // and is waiting for the player to press unlock, so the name stays hidden.
        bool achievedButNotUnlocked = false;
        for( int i = 0 ; i < Toolbox.Instance.playerDataObject.achievedCharacters.Count ; i++ )
        {
            if( Toolbox.Instance.playerDataObject.achievedCharacters[ i ].Equals( characterName ) )
            {
                achievedButNotUnlocked = true;
            }
        }

        if( achievedButNotUnlocked && !alreadyAchieved)
        {
            descriptionText.text = string.Empty;
            characterNameText.text = "???";
            unlockButton.gameObject.SetActive( true );
            unlockButton.GetComponent<PulseBehaviour>().Pulse();
        }
        else
        {
            unlockButton.gameObject.SetActive( false );
        }

        // Destroys the previous preview before loading a new instance from Resources under
        // Characters/<name>. The prefab must carry a CharacterController with shoulderJoints, an
        // AIBehaviour, and a Rigidbody2D on its root.
        Destroy( selectedCharacter );
        string characterResourceName = "Characters/" + characterName;
        selectedCharacter = (GameObject) Instantiate( Resources.Load(characterResourceName) );
        selectedCharacter.transform.position = new Vector3( 0f, -35f, 0f );

        CharacterController cc = 
            selectedCharacter.GetComponent<CharacterController>();

        shoulderJoints = new HingeJoint2D[cc.shoulderJoints.Length];
        System.Array.Copy( selectedCharacter.GetComponent<CharacterController>().shoulderJoints, shoulderJoints, cc.shoulderJoints.Length );

        // Control and AI are switched off and the root body is made kinematic, so the preview only
        // moves through the code in this class.
        cc.enabled = false;
        selectedCharacter.GetComponent<AIBehaviour>().enabled = false;

        // Layer 14 is set on the root here, on direct children below, and on every descendant in
        // SetCharacterVisibility.
        selectedCharacter.layer = 14;
        // Scale 2 is the size the reveal animation shrinks from.
        selectedCharacter.transform.localScale = new Vector3( 2f, 2f, 2f );

        selectedCharacter.transform.SetParent( 
            transform.parent );

        selectedCharacter.GetComponent<Rigidbody2D>().isKinematic = true;

        selectedCharacter.transform.localPosition = new Vector3( 
            selectedCharacter.transform.localPosition.x,
            selectedCharacter.transform.localPosition.y,
            0f );

        // justInstantiated is true only here, so the +250 sorting offset is applied once per
        // instance.
        SetCharacterVisibility( selectedCharacter.transform, alreadyAchieved, true );
        EnableCharacterPhysics(physicsEnabled);

        for( int i = 0; i < selectedCharacter.transform.childCount; i++ )
        {
            selectedCharacter.transform.GetChild(i).gameObject.layer = 14;
        }

        if(Toolbox.Instance.missionData.missions[currentCharacterIndex].missionType == Mission.MissionType.watchAd)
        {
            watchAdButton.gameObject.SetActive(true);
            // Removing the listener before adding it keeps exactly one listener, however often the
            // screen is rebuilt.
            watchAdButton.onClick.RemoveListener( WatchAd );
            watchAdButton.onClick.AddListener( WatchAd );

            // Ad button stays visible but disabled while no rewarded video is ready.
            watchAdButton.interactable = Toolbox.Instance.adManager.AdReady( "rewardedVideo" );

            // Once the character is achieved, the ad button is hidden.
            if( Toolbox.Instance.playerDataObject.achievedCharacters.Contains( characterNames[currentCharacterIndex] ) ){
                watchAdButton.gameObject.SetActive(false);
            }
        }
        else
        {
            watchAdButton.gameObject.SetActive(false);
        }

        // These two buttons appear only for their named characters, and only after they are
        // unlocked.
        if( Toolbox.Instance.missionData.missions[currentCharacterIndex].prizeCharacterName.Equals("duke") &&
            Toolbox.Instance.playerDataObject.unlockedCharacters.Contains( characterNames[currentCharacterIndex] ) ){
            dukeButton.gameObject.SetActive(true);
        }
        else
        {
            dukeButton.gameObject.SetActive(false);
        }

        if( Toolbox.Instance.missionData.missions[currentCharacterIndex].prizeCharacterName.Equals("troubadour") &&
            Toolbox.Instance.playerDataObject.unlockedCharacters.Contains( characterNames[currentCharacterIndex] ) ){
            facebookButton.gameObject.SetActive(true);
        }
        else
        {
            facebookButton.gameObject.SetActive(false);
        }

        if(((Mission)Toolbox.Instance.missionData.missions[currentCharacterIndex]).missionType == Mission.MissionType.buyWithIAP)
        {
            buyWithIAPButton.gameObject.SetActive(true);
            characterToBuy = ((Mission)Toolbox.Instance.missionData.missions[currentCharacterIndex]).prizeCharacterName;    
            buyWithIAPButton.onClick.RemoveListener( BuyCharacter );
            buyWithIAPButton.onClick.AddListener( BuyCharacter );

            // The button's first child holds its label, which is filled with the store's localized
            // price for the product ID built from a fixed prefix plus the prize name.
            Text butonText = buyWithIAPButton.transform.GetChild(0).GetComponent<Text>();
            butonText.text = Toolbox.Instance.purchaser.GetLocalizedPrice( "com.melnoza.foolball." + ((Mission)Toolbox.Instance.missionData.missions[currentCharacterIndex]).prizeCharacterName );

            if( Toolbox.Instance.playerDataObject.achievedCharacters.Contains( characterNames[currentCharacterIndex] ) ){
                buyWithIAPButton.gameObject.SetActive(false);
            }
        }
        else
        {
            buyWithIAPButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Capitalizes only the first character: duke gives Duke, and null or empty gives an empty
    /// string.
    /// </summary>
    private string ToUpperFirstLetter(string source)
    {       
        if (string.IsNullOrEmpty(source))
            return string.Empty;

        char[] letters = source.ToCharArray();

        letters[0] = char.ToUpper(letters[0]);
        return new string(letters);
    }

    /// <summary>
    /// Walks every descendant depth-first. It sets layer 14, moves sprites to the Foreground
    /// sorting layer, raises their sorting order by 250 on the first call after instantiation, and
    /// tints them black when locked or white when unlocked, so a locked character shows as a
    /// silhouette.
    /// </summary>
    private void SetCharacterVisibility( Transform t, bool unlocked, bool justInstantiated )
    {
        foreach (Transform c in t)
        {
            if( c.childCount > 0 )
            {
                SetCharacterVisibility( c, unlocked, justInstantiated );
            }

            c.gameObject.layer = 14;

            SpriteRenderer spriteRenderer = c.GetComponent<SpriteRenderer>();

            if( spriteRenderer != null )
            {
                if( justInstantiated )
                {
                    spriteRenderer.sortingOrder += 250;
                }
                spriteRenderer.sortingLayerName = "Foreground";
                if(!unlocked)
                {
                    spriteRenderer.color = new Color( 0f, 0f, 0f );
                }
                else
                {
                    spriteRenderer.color = new Color( 1f, 1f, 1f );
                }
            }
        }
    }

    /// <summary>
    /// Covers only the preview's direct children; the root stays kinematic as set in
    /// UpdateCharacterInfo. Static bodies hold the pose still during the reveal, and dynamic ones
    /// let the body parts move under physics.
    /// </summary>
    public void EnableCharacterPhysics( bool enable )
    {
        foreach (Transform c in selectedCharacter.transform)
        {
            Rigidbody2D r2D = c.GetComponent<Rigidbody2D>();
            if( r2D != null )
            {
                if(enable)
                {
                    r2D.bodyType = RigidbodyType2D.Dynamic;
                }
                else
                {
                    r2D.bodyType = RigidbodyType2D.Static;
                }
            }
        }
    }

    /// <summary>
    /// Only a name found in achievedCharacters is added to unlockedCharacters, saved and reported,
    /// once for each matching entry. The preview is then rebuilt, painted black, frozen and handed
    /// to the reveal animation, while the two sparkle effects start and stop on timers.
    /// </summary>
    public void UnlockCharacter()
    {
        characterName = characterNames[currentCharacterIndex];
        for( int i = 0 ; i < Toolbox.Instance.playerDataObject.achievedCharacters.Count ; i++ )
        {
            if( Toolbox.Instance.playerDataObject.achievedCharacters[ i ].Equals( characterName ) )
            {
                Toolbox.Instance.playerDataObject.unlockedCharacters.Add( characterName );

                SaveLoad.Save();

                string eventName = "characterUnlocked";
                Dictionary<string,object> eventParams = new Dictionary<string,object>();
                eventParams.Add( "name", characterName );
                UnityEngine.Analytics.Analytics.CustomEvent( eventName, eventParams );
            }
        }

        UpdateCharacterInfo(true);
        // Paints a black silhouette first so the reveal in Update can turn it white.
        SetCharacterVisibility( selectedCharacter.transform, false, false );
        TogglePlayButton();

        EventManager.Instance.PostEvent( "Menu/Unlock" );

        // Freezes the bodies for the scaling; Update turns physics back on when the last phase
        // ends.
        EnableCharacterPhysics( false );
        ScaleAndFlashCharacter();

        // The first sparkles run from 0 to 8 s and the second set from 0.1 to 5 s. Each Show first
        // hides and clears its effect, so a repeated unlock restarts it.
        Invoke( "ShowSparkles", 0f );
        Invoke( "HideSparkles", 8f );
        Invoke( "ShowSparkles2", 0.1f );
        Invoke( "HideSparkles2", 5f );
    }

    private void ShowSparkles()
    {
        HideSparkles();
        sparkles.SetActive( true );
    }

    private void HideSparkles()
    {
        sparkles.SetActive( false );
        sparkles.GetComponent<ParticleSystem>().Clear();
    }

    private void ShowSparkles2()
    {
        HideSparkles2();
        sparkles2.SetActive( true );
    }

    private void HideSparkles2()
    {
        sparkles2.SetActive( false );
        sparkles2.GetComponent<ParticleSystem>().Clear();
    }

    /// <summary>
    /// Starts the reveal chain in Update and gives the direct children flashMaterial, whose
    /// _FlashAmount value Update drives.
    /// </summary>
    private void ScaleAndFlashCharacter()
    {
        scaleCharacterDownFirst = true;
        for( int i = 0; i < selectedCharacter.transform.childCount; i++ )
        {
            SpriteRenderer spriteRenderer = selectedCharacter.transform.GetChild(i).GetComponent<SpriteRenderer>();
            if( spriteRenderer != null )
            {
                spriteRenderer.material = flashMaterial;
            }
        }
    }

    private void BuyCharacter()
    {
        // The button is disabled right away, and UpdateInfo is passed as the callback to refresh
        // the screen.
        Toolbox.Instance.purchaser.BuyNonConsumable( "com.melnoza.foolball." + characterToBuy, UpdateInfo);
        buyWithIAPButton.interactable = false;
    }

    private void WatchAd()
    {
        string placement = "rewardedVideo";
        string parameter = characterNames[currentCharacterIndex];
        // Sends the character name along with the rewarded placement; UpdateInfo is the callback
        // that rebuilds the screen.
        Toolbox.Instance.adManager.ShowAd( placement, parameter, UpdateInfo );
    }

    public void UpdateInfo()
    {
        UpdateCharacterInfo( true );
    }

    public void OpenDukeDashingtonRemasteredPage()
    {
        // Posts the tap sound event, then opens an external store page.
        TapAButton();
        Application.OpenURL("market://details?id=com.fenbevik.dukedashingtonremastered");
    }

    public void OpenFacebook()
    {
        TapAButton();
        // The like is recorded and saved before leaving the app, so UpdateCharacterInfo also shows
        // the thank-you text on later visits.
        Toolbox.Instance.playerDataObject.likedUsOnFacebook = true;
        SaveLoad.Save();
        facebookText.text = "Thanks for liking us, Fool!";

        // Tries the app address first, and also opens the web page when no more than one second of
        // level time has passed across that call.
        float timeBeforeOpeningApp = Time.timeSinceLevelLoad;
        Application.OpenURL("fb://profile/1000000000000001");
        if( (Time.timeSinceLevelLoad - timeBeforeOpeningApp) <= 1f )
        {
            Application.OpenURL("https://www.facebook.com/Foolball-1000000000000001/");
        }
    }

    public void TapAButton()
    {
        EventManager.Instance.PostEvent( "Menu/Tap" );
    }
}
