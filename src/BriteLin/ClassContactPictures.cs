/*
 * Holds a name paired with an image, both null until assigned.
 */
using Microsoft.Drawing;


namespace BriteLin
{
    public class ClassContactPictures
    {
        public string Name = null;
        public IImage Picture = null;
    }
}
