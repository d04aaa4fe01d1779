/*
 * Tracks the player list's current page, from 1 to PlayersListCtrl.MaxPageSize, and moves the page
 * animator with Next and Prev triggers or a direct jump to a state named Page plus two digits,
 * e.g. Page03.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Title
{
  public class ScrollViewPlayerListCtrl : MonoBehaviour
  {
    [SerializeField] private Button buttonPrev;
    [SerializeField] private Button buttonNext;
    [SerializeField] private Text textPageNo;

    private int pageNo = 1;

    public void OnNext()
    {
      // Taps are ignored while layer 0 is mid-transition so the counter cannot run ahead of the
      // animation.
      if(GetComponent<Animator>().IsInTransition(0)) return;

      if(PlayersListCtrl.MaxPageSize <= pageNo) return;
      pageNo ++;

      GetComponent<Animator>().SetTrigger("Next");
      ShowPageNo();
    }


    public void OnPrev()
    {
      if(GetComponent<Animator>().IsInTransition(0)) return;

      if(pageNo <= 1) return;
      pageNo --;

      GetComponent<Animator>().SetTrigger("Prev");
      ShowPageNo();
    }


    public void SetPageNo(int pageNo)
    {
      if(pageNo < 1 || PlayersListCtrl.MaxPageSize < pageNo) return;

      this.pageNo = pageNo;
      ShowPageNo();
      GetComponent<Animator>().Play("Page" + pageNo.ToString("00"));
    }


    private void ShowPageNo()
    {
      // E.g. page 3 shows 3/8 with the total in smaller text; Prev is off on page 1 and Next on
      // page 8.
      textPageNo.text = pageNo.ToString() + "<size=32>/" + PlayersListCtrl.MaxPageSize.ToString() + "</size>";
      buttonPrev.interactable = (1 < pageNo);
      buttonNext.interactable = (pageNo < PlayersListCtrl.MaxPageSize);

    }

  }
}
