/*
 * A separate subclass of BasicRowData that adds no members.
 */
using UnityEngine;

public class BridgeRowData : BasicRowData
{

}
