/*
 * Describes an object that reports whether a keyed value changed, with its parent.
 */
namespace GARTARA
{
  public interface IDirtyable
  {
    bool HasChanged();
    object newValue { get; }
    object oldValue { get; }
    string key { get; }
    object parentObj { get; }
  }
} // ns
