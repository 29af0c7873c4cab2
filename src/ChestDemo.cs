/*
 * Loops the chest animation. It sets the open trigger, waits 2 seconds, sets close, waits 2 more
 * and then starts the cycle again, so one cycle takes about 4 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChestDemo : MonoBehaviour
{
    public Animator chestAnim;

    private void Awake()
    {
        chestAnim = GetComponent<Animator>();
        StartCoroutine(OpenCloseChest());
    }

    IEnumerator OpenCloseChest()
    {
        chestAnim.SetTrigger("open");
        yield return new WaitForSeconds(2f);
        chestAnim.SetTrigger("close");
        yield return new WaitForSeconds(2f);
        StartCoroutine(OpenCloseChest());
    }
}
