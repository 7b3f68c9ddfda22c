namespace SensePanelItemEx
{
    using System;
    using Microsoft.Drawing;

    /// <summary>
    /// Style 3: the bubble of one message (thumbnail, sender, whole text, "time - service"), without the Column2 texts of Style 4
    /// </summary>
    public class HTCContactsStyle3 : HTCContactsStyle4, IDisposable
    {
        public IImage IThumbnailLeft
        {
            get { return iThumbnailLeft; }
            set { iThumbnailLeft = value; }
        }
    }
}
