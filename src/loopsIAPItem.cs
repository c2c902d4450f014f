/*
 * Extends the shop item with an image field for its back sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using SIS;

public class LoopsIAPItem : IAPItem {

    public Image backSprite;
}
