/*
 * Shows the local player's name and profile picture in a UI text and raw image, both read from
 * PlayerPrefs. When either value is missing it is created once and saved: the name comes from the
 * signed-in Play Games account or a random "player" number, and the picture from a random bundled
 * resource stored as Base64 PNG. Start fills both fields, and Update repeats the fill whenever
 * another script sets resetPanelUI.
 */
using System;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.UI;
using GooglePlayGames.BasicApi;

public class GooglePlayManager : MonoBehaviour
{
    public static string PLAYER_NAME_KEY = "playerlocalname";
    public static string PLAYER_PROFILE_IMAGE_ID = "playerprofileimage";
    /// <summary>
    /// Same key string as PLAYER_PROFILE_IMAGE_ID, so both refer to the one stored picture entry.
    /// </summary>
    public static string IMAGE_DATA = "playerprofileimage";

    public Text playNameText;

    public RawImage playImageHolder;

    public bool isConnected;

    /// <summary>
    /// Polled each frame; setting it true makes the next Update reload name and picture from
    /// PlayerPrefs, then it clears itself.
    /// </summary>
    public bool resetPanelUI;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        playImageHolder.texture = Texture2D.blackTexture;
        playNameText.text = string.Empty;
        setUserDisplayName();
        setUserPic();
    }

    // Update is called once per frame
    void Update()
    {
        if (resetPanelUI)
        {
            resetPanelUI = false;
            setUserDisplayName();
            setUserPic();
        }
    }


    private void setUserPic()
    {
        string imageData = PlayerPrefs.GetString(IMAGE_DATA, null);
        if (string.IsNullOrEmpty(imageData))
        {
            // Random.Range with ints excludes the upper bound, so this picks randomprofile1 to
            // randomprofile4.
            string randomProfile = "randomprofile" + UnityEngine.Random.Range(1, 5);
            Texture2D newTexture = Resources.Load(randomProfile) as Texture2D;
            imageData = System.Convert.ToBase64String(newTexture.EncodeToPNG());
            PlayerPrefs.SetString(IMAGE_DATA, imageData);
            PlayerPrefs.Save();
        }
        // The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded PNG.
        Texture2D destTex = new Texture2D(1, 1);
        destTex.LoadImage(System.Convert.FromBase64String(imageData));
        // The last load's texture is released; the built-in black one is shared.
        if (playImageHolder.texture != Texture2D.blackTexture)
        {
            Destroy(playImageHolder.texture);
        }
        playImageHolder.texture = destTex;
    }

    private void setUserDisplayName()
    {
        string playerName = PlayerPrefs.GetString(PLAYER_NAME_KEY, null);
        if (string.IsNullOrEmpty(playerName))
        {
            if (Social.localUser.authenticated && !string.IsNullOrEmpty(PlayGamesPlatform.Instance.GetUserDisplayName()))
            {
                playerName = PlayGamesPlatform.Instance.GetUserDisplayName();
            }
            else
            {
                // Five digits from 11111 to 99998, giving an eleven-character name.
                playerName = "player" + UnityEngine.Random.Range(11111, 99999);
            }
            PlayerPrefs.SetString(PLAYER_NAME_KEY, playerName);
            PlayerPrefs.Save();
        }
        // Names over ten characters show their first eight plus "..", e.g. player12345 becomes
        // player12.., so generated names are always shortened.
        playNameText.text = playerName.Length > 10 ? playerName.Substring(0, 8) + ".." : playerName;
    }


    /// <summary>
    /// Returns a new texture of the same size where pixels at distance r or more from the center
    /// are transparent, r being half the shorter side; e.g. a 100x60 source keeps a disc of radius
    /// 30 around (50, 30).
    /// </summary>
    Texture2D RoundCrop(Texture2D sourceTexture)
    {
        int width = sourceTexture.width;
        int height = sourceTexture.height;
        float r = width < height ? width / 2f : height / 2f;
        float centerX = width / 2f;
        float centerY = height / 2f;
        Vector2 center = new Vector2(centerX, centerY);
        Color[] sourceTexturePixels = sourceTexture.GetPixels(0, 0, width, height);
        Color[] destTexturePixels = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                int offset = y * width + x;
                float distance = Vector2.Distance(new Vector2(x, y), center);
                if (distance < r)
                {
                    destTexturePixels[offset] = sourceTexturePixels[offset];
                }
                else
                {
                    destTexturePixels[offset] = Color.clear;
                }
            }
        }
        Texture2D destTex = new Texture2D(width, height);
        destTex.SetPixels(destTexturePixels);
        destTex.Apply();
        return destTex;
    }

}
