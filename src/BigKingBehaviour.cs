/*
 * Animates the King character: random blinks, a flapping mouth while speaking, typewriter-style
 * text, and eyebrows that turn to an angry pose while speaking and return to neutral afterwards.
 * SetSpeakText starts an utterance. Update then reveals one letter every 0.04 s with a voice event
 * per letter and, once the whole string is shown, clears isSpeaking and isAngry. Eyebrow rotations
 * step by a fixed amount per frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class BigKingBehaviour : MonoBehaviour
{
    /// <summary>
    /// Starts true with an empty speakString, so the first Update immediately finds the string
    /// finished and turns speaking off.
    /// </summary>
    public bool isSpeaking = true;
    string speakString = string.Empty;
    public GameObject eyesClosed;
    public GameObject mouthClosed;
    public GameObject eyebrowLeft;
    public GameObject eyebrowRight;
    public Text speakText;
    float letterTimer;
    int letterIndex;
    public bool isAngry;
    public bool isNeutral = true;

    public GameObject tutorialImage;
    public GameObject tutorialImageMove;
    public GameObject tutorialImageAttack;

    string[] tipTexts;

    /// <summary>
    /// First blink after 5 s, then every 3 to 8 s; each blink keeps the eyes closed for 0.1 s.
    /// </summary>
    float blinkTimer = 5f;
    float speakTimer = 0.2f;
    float targetEyebrowAngryRotation = 335f;
    float eyebrowRotationSpeed = 2f;

    void Start()
    {
    }

    void Update()
    {
        blinkTimer -= Time.deltaTime;
        if (blinkTimer < 0f)
        {
            Blink();
            blinkTimer = Random.Range(3f, 8f);
        }

        // While speaking, the mouth closes every 0.2 to 0.5 s and reopens 0.2 s later; when not
        // speaking it is forced closed every frame.
        speakTimer -= Time.deltaTime;
        if (isSpeaking && speakTimer < 0f)
        {
            Speak();
            speakTimer = Random.Range(0.2f, 0.5f);
        }
        else if (!isSpeaking)
        {
            mouthClosed.SetActive(true);
        }

        letterTimer -= Time.deltaTime;
        if (isSpeaking && letterTimer <= 0f && letterIndex < speakString.Length)
        {
            speakText.text += speakString[letterIndex];
            letterTimer = 0.04f;
            letterIndex += 1;
            Fabric.EventManager.Instance.PostEvent("VO/King");
        }
        else if (letterIndex >= speakString.Length)
        {
            isSpeaking = false;
            isAngry = false;
        }

        // Euler z angles read between 0 and 360. The left brow therefore counts down from 0
        // through 358 until it reaches 335 or less, and the right brow counts up until it reaches
        // 25 (360 minus 335) or more.
        if (isAngry)
        {
            if (eyebrowLeft.transform.eulerAngles.z > targetEyebrowAngryRotation || eyebrowLeft.transform.eulerAngles.z < 100f)
            {
                eyebrowLeft.transform.eulerAngles = new Vector3(eyebrowLeft.transform.eulerAngles.x, eyebrowLeft.transform.eulerAngles.y, eyebrowLeft.transform.eulerAngles.z - eyebrowRotationSpeed);
            }

            if (eyebrowRight.transform.eulerAngles.z > 270f || eyebrowRight.transform.eulerAngles.z < 360 - targetEyebrowAngryRotation)
            {
                eyebrowRight.transform.eulerAngles = new Vector3(eyebrowRight.transform.eulerAngles.x, eyebrowRight.transform.eulerAngles.y, eyebrowRight.transform.eulerAngles.z + eyebrowRotationSpeed);
            }
        }
        else if (isNeutral)
        {
            if (eyebrowLeft.transform.eulerAngles.z > 3f && eyebrowLeft.transform.eulerAngles.z < 100f)
            {
                eyebrowLeft.transform.eulerAngles = new Vector3(eyebrowLeft.transform.eulerAngles.x, eyebrowLeft.transform.eulerAngles.y, eyebrowLeft.transform.eulerAngles.z - eyebrowRotationSpeed);
            }
            else if (eyebrowLeft.transform.eulerAngles.z < 357 && eyebrowLeft.transform.eulerAngles.z > 180f)
            {
                eyebrowLeft.transform.eulerAngles = new Vector3(eyebrowLeft.transform.eulerAngles.x, eyebrowLeft.transform.eulerAngles.y, eyebrowLeft.transform.eulerAngles.z + eyebrowRotationSpeed);
            }

            if (eyebrowRight.transform.eulerAngles.z > 3f && eyebrowRight.transform.eulerAngles.z < 100f)
            {
                eyebrowRight.transform.eulerAngles = new Vector3(eyebrowRight.transform.eulerAngles.x, eyebrowRight.transform.eulerAngles.y, eyebrowRight.transform.eulerAngles.z - eyebrowRotationSpeed);
            }
            else if (eyebrowRight.transform.eulerAngles.z < 357 && eyebrowRight.transform.eulerAngles.z > 180f)
            {
                eyebrowRight.transform.eulerAngles = new Vector3(eyebrowRight.transform.eulerAngles.x, eyebrowRight.transform.eulerAngles.y, eyebrowRight.transform.eulerAngles.z + eyebrowRotationSpeed);
            }
        }
    }

    void Speak()
    {
        mouthClosed.SetActive(true);
        Invoke("OpenMouth", 0.2f);
    }

    void OpenMouth()
    {
        mouthClosed.SetActive(false);
    }

    void Blink()
    {
        eyesClosed.SetActive(true);
        Invoke("OpenEyes", 0.1f);
    }

    void OpenEyes()
    {
        eyesClosed.SetActive(false);
    }

    /// <summary>
    /// Can be called mid-utterance: the text box is cleared, the letter index rewinds and the angry
    /// pose is applied again. Tutorial images are hidden only if they are assigned.
    /// </summary>
    public void SetSpeakText(string text)
    {
        if (tutorialImage != null)
        {
            tutorialImage.SetActive(false);
        }

        if (tutorialImageMove != null)
        {
            tutorialImageMove.SetActive(false);
        }

        if (tutorialImageAttack != null)
        {
            tutorialImageAttack.SetActive(false);
        }

        speakText.text = string.Empty;
        isSpeaking = true;
        isAngry = true;
        speakString = text;
        letterIndex = 0;
    }

    /// <summary>
    /// The tip list is rebuilt on each call and one entry is picked uniformly, since the int
    /// overload of Random.Range excludes its upper bound.
    /// </summary>
    public void SpeakRandomTip()
    {
        tipTexts = new string[]
        {
            "By conceding you'll lose your stage progress",
            "You'll find the boss from stage 10",
            "Burn the fool three times to win",
            "If you lose, you will go back to stage one",
            "Tap and hold the attack button to swing the weapon",
            "If you lose, you can continue once by watching a video"
        };

        int randomIndex = Random.Range(0, tipTexts.Length);

        SetSpeakText(tipTexts[randomIndex]);
    }
}
