/*
 * Holds one message passed between add-ins: an optional sending add-in, an identifier, a text body
 * and an arbitrary object payload, each exposed as a plain read-write property. Constructors fill
 * any subset of these, anything not passed stays null, and no value is checked.
 */
namespace RennoTra.AddinInterface
{
  public class AddinMessage
  {
    private IAddin mAddin = null;
    private string mID = null;
    private string mBody = null;
    /// <summary>
    /// Backs ObjectRef, so the field name differs from the property name.
    /// </summary>
    private object mObject = null;
    public AddinMessage()
    {
    }
    public AddinMessage( IAddin Addin )
    {
      this.Addin = Addin;
    }
    public AddinMessage(IAddin Addin, string ID)
    {
      this.Addin = Addin;
      this.ID = ID;
    }
    public AddinMessage( string ID )
    {
      this.ID = ID;
    }
    public AddinMessage(string ID, string Body)
    {
      this.ID = ID;
      this.Body = Body;
    }
    /// <summary>
    /// Overload resolution prefers the string overload, so AddinMessage("id", "text") or
    /// AddinMessage("id", null) sets Body and not ObjectRef; cast the argument to object to reach
    /// this constructor.
    /// </summary>
    public AddinMessage( string ID, object ObjectRef )
    {
      this.ID = ID;
      this.ObjectRef = ObjectRef;
    }
    public AddinMessage( IAddin Addin, string ID, string Body )
    {
      this.Addin = Addin;
      this.ID = ID;
      this.Body = Body;
    }
    /// <summary>
    /// The same string-over-object preference applies here against the (IAddin, string, string)
    /// constructor.
    /// </summary>
    public AddinMessage( IAddin Addin, string ID, object ObjectRef )
    {
      this.Addin = Addin;
      this.ID = ID;
      this.ObjectRef = ObjectRef;
    }
    public IAddin Addin
    {
      get
      {
        return mAddin;
      }
      set
      {
        mAddin = value;
      }
    }
    public string ID
    {
      get
      {
        return mID;
      }
      set
      {
        mID = value;
      }
    }
    public string Body
    {
      get
      {
        return mBody;
      }
      set
      {
        mBody = value;
      }
    }
    public object ObjectRef
    {
      get
      {
        return mObject;
      }
      set
      {
        mObject = value;
      }
    }
  }
}
