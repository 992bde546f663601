/*
 * Popup panel that adds nothing to its PanelBase base class.
 */
using UnityEngine;

public class CombatStarHelpPopup : PanelBase {


}
