/*
 * Shows an ability tooltip on hover. It relies on sibling order: the parent's second child is the
 * tooltip panel, and that panel's first child holds the AbilityDescriptionController whose show
 * writes the prepared text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MouseHoverHandler : MonoBehaviour, 
IPointerEnterHandler, IPointerExitHandler {

    public void OnPointerEnter(PointerEventData eventData) {

      this.transform.parent.GetChild(1).gameObject.SetActive(true);
      this.transform.parent.GetChild(1).GetChild(0).GetComponent<AbilityDescriptionController>().show();
    }

    public void OnPointerExit(PointerEventData eventData) {
      this.transform.parent.GetChild(1).gameObject.SetActive(false);
    }
}
