/*
 * Fetches a list of apps from a web service and fills a grid of buttons under mainContainer's
 * first child, one tile per entry. Start posts the package name and parses the JSON. For each
 * entry it clones a tile if needed, sets the tile's label, size and click handler, and downloads
 * its icon before moving on. packageNames keeps each entry's package by index for ButtonClick,
 * which opens that app's store page. BtnClick opens a privacy page, and Update nudges the
 * container on mouse presses.
 */
using System.Collections;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Net.NetworkInformation;

public class Jsonstring : MonoBehaviour
{

    JsonData items;
    TextAsset txt;
    string[] packageNames;
    string[] appNames;
    WWWForm wwwForm;
    string jsonmy;
    public GameObject mainContainer;


    Button[] btns;
    private string url = "http://appservice.example/prank_adservice/getalladsnew.php";
    

    IEnumerator Start()
    {
        wwwForm = new WWWForm();

        wwwForm.AddField("packagename", "com.example.match3puzzle");


        WWW www = new WWW(url, wwwForm);
        yield return www;

        jsonmy = www.text;

    

        // A failed request, an empty body or an answer that is not the ad list shows no apps.
        if (www.error == null)
        {
            try
            {
                items = JsonMapper.ToObject(jsonmy);
            }
            catch (JsonException)
            {
                yield break;
            }
            if (!items.IsObject || !items.ContainsKey("data"))
            {
                yield break;
            }



            // All three arrays are sized to the entry count, so index i in packageNames matches
            // tile i and ButtonClick(i).
            packageNames = new string[items["data"].Count];
            appNames = new string[items["data"].Count];
            btns = new Button[items["data"].Count];
            for (int i = 0; i < items["data"].Count; i++)
            {


                // When tile i does not exist yet, tile i-1 is cloned, so the grid must start with
                // at least one tile.
                if (mainContainer.transform.GetChild(0).transform.childCount <= i)
                {
                    GameObject obj = Instantiate(mainContainer.transform.GetChild(0).transform.GetChild(i - 1).gameObject);
                    obj.name = "" + i;
                    // SetParent appends the clone as the last child, which makes it child i for
                    // the lookups below.
                    obj.transform.SetParent(mainContainer.transform.GetChild(0).transform);

                    // Each new tile's x follows the previous tile through -460, -230, 0, 230 and
                    // 460. After 460 it wraps to -460 one row lower (y minus 300), so each row
                    // holds five tiles.
                    if (mainContainer.transform.GetChild(0).transform.GetChild(i - 1).GetComponent<RectTransform>().anchoredPosition.x == -460)
                    {
                        obj.GetComponent<RectTransform>().anchoredPosition =
                                    new Vector3(-230,
                                                mainContainer.transform.GetChild(0).transform.GetChild(i - 1).GetComponent<RectTransform>().localPosition.y, 0);
                    }
                    else if (mainContainer.transform.GetChild(0).transform.GetChild(i - 1).GetComponent<RectTransform>().anchoredPosition.x == -230)
                    {
                        obj.GetComponent<RectTransform>().anchoredPosition =
                                    new Vector3(0, mainContainer.transform.GetChild(0).transform.GetChild(i - 1).GetComponent<RectTransform>().localPosition.y, 0);

                    }
                    else if (mainContainer.transform.GetChild(0).transform.GetChild(i - 1).GetComponent<RectTransform>().anchoredPosition.x == 0)
                    {
                        obj.GetComponent<RectTransform>().anchoredPosition =
                                     new Vector3(230, mainContainer.transform.GetChild(0).transform.GetChild(i - 1).GetComponent<RectTransform>().localPosition.y, 0);

                    }
                    else if (mainContainer.transform.GetChild(0).transform.GetChild(i - 1).GetComponent<RectTransform>().localPosition.x == 230)
                    {
                        obj.GetComponent<RectTransform>().localPosition =
                                     new Vector3(460, mainContainer.transform.GetChild(0).transform.GetChild(i - 1).GetComponent<RectTransform>().localPosition.y, 0);

                    }
                    else if (mainContainer.transform.GetChild(0).transform.GetChild(i - 1).GetComponent<RectTransform>().localPosition.x == 460)
                    {
                        obj.GetComponent<RectTransform>().localPosition =
                                     new Vector3(-460, mainContainer.transform.GetChild(0).transform.GetChild(i - 1).GetComponent<RectTransform>().localPosition.y - 300, 0);

                    }
                }
                // Each tile needs a Text at child 1 for the app name and an Image at child 2 for
                // the icon.
                mainContainer.transform.GetChild(0).transform.GetChild(i).transform.GetChild(1).GetComponent<Text>().text = items["data"][i]["app_name"].ToString();

                string imgUrl = items["data"][i]["app_icon"].ToString();
               
                mainContainer.transform.GetChild(0).transform.GetChild(i).gameObject.GetComponent<Button>().enabled = true;
              
                // Tiles scale with the screen: on 1920x1080 this gives about 287 by 432.
                mainContainer.transform.GetChild(0).transform.GetChild(i).GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width / 6.7f, Screen.height / 2.5f);
                // Copying i into s gives each listener its own index; capturing the shared loop
                // variable would hand every button the final value.
                int s = i;
                mainContainer.transform.GetChild(0).transform.GetChild(i).gameObject.GetComponent<Button>().onClick.AddListener(() => ButtonClick(s));
				packageNames[i] = items["data"][i]["package_name"].ToString();
                appNames[i] = items["data"][i]["app_name"].ToString();


                WWW www2 = new WWW(imgUrl);


                // Icons download one at a time, so tile i's name and click handler are live before
                // its icon arrives, and later tiles are set up only after this download finishes.
                yield return www2;
                // An empty response keeps the tile's existing sprite.
                if (string.IsNullOrEmpty(www2.text))
                {
                    Debug.Log("Poor Connection");
                }
                else
                {
                    // LoadImageIntoTexture resizes this 1x1 texture to the image, and the sprite
                    // is cut from the whole texture with a centred pivot.
                    Texture2D tex = new Texture2D(1, 1);

                    www2.LoadImageIntoTexture(tex);
                    mainContainer.transform.GetChild(0).transform.GetChild(i).transform.GetChild(2).GetComponent<Image>().sprite =
                        Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2);

                }
            }
        }
    }


    IEnumerator waitCo()
    {
        yield return new WaitForSeconds(3);
    }

    void ButtonClick(int b)
    {
        // Plays the AudioSource on this GameObject, then opens the store page for entry b's
        // package.
        GetComponent<AudioSource>().Play();
        string link = "https://play.google.com/store/apps/details?id=" + packageNames[b];
        Debug.Log(link);
		Application.OpenURL(link);
	

	}

	void Update()
	{
        // On the frame the middle button goes down, the container steps at most 10*deltaTime
        // toward y 657, about 0.17 units at 60 fps. The left button steps it toward y 0 in the
        // same way.
        if (Input.GetMouseButtonDown(2))
        {
            mainContainer.transform.position = Vector2.MoveTowards(mainContainer.transform.position, new Vector2(mainContainer.transform.position.x, 657), (10) * Time.deltaTime);
        }
        if (Input.GetMouseButtonDown(0))
        {
            mainContainer.transform.position = Vector2.MoveTowards(mainContainer.transform.position, new Vector2(mainContainer.transform.position.x, 0), (10) * Time.deltaTime);
        }
        

	}
    public void BtnClick()
    {
        GetComponent<AudioSource>().Play();
        string link = "http://privacy.example/2018/02/privacy-policy.html";
        Debug.Log(link);
        Application.OpenURL(link);
    }
}
