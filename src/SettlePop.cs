/*
 * An empty MonoBehaviour that adds no behaviour to its object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TTSDK;


public class SettlePop : MonoBehaviour 
{

}
