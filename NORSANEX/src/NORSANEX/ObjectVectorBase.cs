namespace NORSANEX {

/// <summary>
/// Common face of the typed object vectors.
/// </summary>
public abstract class ObjectVectorBase<T> {

  public abstract ulong count();

  public abstract T objectAtIndex(ulong pos);

}

}
