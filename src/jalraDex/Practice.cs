/*
 * Declares Practice as a DXImageModel that adds no members.
 */
using TorvoVik;
using TorvoVik.Data.Model;


namespace jalraDex
{
  public class Practice : DXImageModel
  {
    public Practice() { }
  }
}
