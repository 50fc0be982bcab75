/*
 * Deactivates its own GameObject TIME_UNTIL_DISPLAY scaled seconds after each enable, or at once
 * when OnClick runs.
 */
using UnityEngine;
using System.Collections;

public class WhyCoinLimitPromptBinding : MonoBehaviour
{
  private const float TIME_UNTIL_DISPLAY = 4f;

  public WhyCoinLimitPromptBinding() {}

  public void OnEnable()
  {
    StartCoroutine(wait_around());
  }

  private IEnumerator wait_around()
  {
    yield return new WaitForSeconds(TIME_UNTIL_DISPLAY);
    gameObject.SetActive(false);
  }

  private void OnClick()
  {
    gameObject.SetActive(false);
  }
}
