/*
 * Wraps one save-slot row: a Toggle for selection, an AnimatedButton, a ruby-text name and a date
 * label, exposed as properties that PlayersListCtrl sets. SetParam links the owning list and its
 * ToggleGroup; OnValueChanged reports changes back to that list.
 */
using UnityEngine;
using UnityEngine.UI;
using Ricimi;

namespace TELRIRIX.ProgLink.Title
{
  public class TogglePlayerCtrl : MonoBehaviour
  {
    [SerializeField] private TextMeshProRuby tmprName;
    [SerializeField] private Text textDateTime;
    [SerializeField] private Toggle toggle;
    [SerializeField] private AnimatedButton animatedButton;
    [SerializeField] private Image imageButton;

    private PlayersListCtrl playersListCtrl;

    void Start()
    {
      // Clicks register only on fully opaque pixels of the button image.
      imageButton.alphaHitTestMinimumThreshold = 1.0f;
    }


    public void SetParam(PlayersListCtrl playersListCtrl, ToggleGroup toggleGroup)
    {
      this.playersListCtrl = playersListCtrl;
      GetComponent<Toggle>().group = toggleGroup;
    }


    public bool IsSelected
    {
      get {
        return toggle.isOn;
      }
      set {
        toggle.isOn = value;
      }
    }


    public bool IsInteractive
    {
      get {
        return toggle.interactable;
      }
      set {
        toggle.interactable = value;
        // Sets both; the getter reads only the toggle.
        animatedButton.interactable = value;
      }
    }


    public string Text
    {
      get {
        return tmprName.Text;
      }
      set {
        tmprName.Text = value;
      }
    }


    public string DateTime
    {
      get {
        return textDateTime.text;
      }
      set {
        textDateTime.text = value;
      }
    }


    public void OnValueChanged()
    {
      // Null before SetParam, so changes then are not reported.
      if(playersListCtrl != null) playersListCtrl.OnSelect();
    }

  }
}
