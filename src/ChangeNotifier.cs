/*
 * Keeps named pairs of an IDirtyable and a handler, and registering an existing name replaces its
 * pair. NotifyObservers calls a pair's handler with the parent object, key, new value and old
 * value whenever HasChanged returns true.
 */
using System.Collections.Generic;
using GARTARA;

class ChangeNotifier
{
    private Dictionary< string, KeyValuePair< IDirtyable, ChangeHandler > > observables = 
        new Dictionary< string, KeyValuePair< IDirtyable, ChangeHandler > >();

    public void RegisterObserver( string name, IDirtyable observable, ChangeHandler handler )
    {
        observables[ name ] =  new KeyValuePair< IDirtyable, ChangeHandler >( observable, handler );
    }

    public void UnregisterObserver( string name )
    {
        observables.Remove( name );
    }

    public void NotifyObservers()
    {
        // Handlers must not register or unregister observers during this loop, because changing a
        // Dictionary while enumerating it throws.
        foreach( var pair in observables )
        {
            var observable = pair.Value.Key;
            var handler = pair.Value.Value;

            if ( observable.HasChanged() )
            {
                handler( observable.parentObj, observable.key, observable.newValue, observable.oldValue );
            }
        }
    }
}
