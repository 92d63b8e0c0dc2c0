/*
 * Declares a callback for a keyed change, passing the new value before the old.
 */
using UnityEngine;
 
 
namespace GARTARA
{
  public delegate void ChangeHandler(object sender, string key, object newVal, object oldVal);
} // ns
