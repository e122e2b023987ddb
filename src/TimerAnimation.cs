/*
 * Shows a twenty-dot timer: once a second the coroutine turns the current dot green and the
 * previous one red, waiting while ispaused is set. stopAnimation hides it and greys every dot.
 */
using UnityEngine;
using System.Collections;
using System;

public class TimerAnimation : MonoBehaviour
{
    public GameObject[] dotSprites;
	public int second;
    public Sprite greenSprite;
    public Sprite redSprite;
    public Sprite greysprite;
    public DateTime startTime;
    public bool ispaused=false;

    void Update()
    {
    }

    public void startAnimation()
    {
        gameObject.SetActive(true);
        second = 0;
        StartCoroutine(runAnimation());
       
    }
    public void stopAnimation()
    {
        gameObject.SetActive(false);
        foreach(GameObject g in dotSprites)
        {
            g.GetComponent<SpriteRenderer>().sprite = greysprite;
        }
    }

    private IEnumerator runAnimation() { 
        yield return new WaitForSeconds(1);
        while (ispaused)
			yield return null;
		if(second<20){
			dotSprites[second].GetComponent<SpriteRenderer> ().sprite = greenSprite;
		}

        if(second>0){
			dotSprites[second-1].GetComponent<SpriteRenderer> ().sprite = redSprite;
		}
        second++;
		// After the twentieth step only dot 19 turns red; dotSprites needs 20 entries.
		if(second<=20){
			StartCoroutine(runAnimation());
		}
        
    }

}
