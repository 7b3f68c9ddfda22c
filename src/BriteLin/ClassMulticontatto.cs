/*
 * Keeps one multicontact: a list of contact entries (id, name, phone, HourCorr) and a list of
 * services that link an account id to a contact id, with lookups that turn a name, number or
 * account into a contact's phone or HourCorr. Both lists grow one slot per accepted add, and the
 * lookups skip null slots. Pictures come either from an image file under Resources\ContactPictures
 * or from the matching contact's picture in the device contact store, found through OutlookSession
 * by the FileAs property. Two caches avoid reloading: a per-name array of 65x65 thumbnails and a
 * single per-instance thumbnail in IThumbImage. Picture lookups search only names already in
 * Contacts, so contacts must be added first, and ClassConnection.gHideImages set to "1" makes both
 * picture methods return null.
 */
namespace BriteLin
{
    #region << Using >>

    using System;
    using System.ComponentModel;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Reflection;
    using Microsoft.WindowsMobile.PocketOutlook;
    using Microsoft.Drawing;

    #endregion << Using >>

    /// <remarks>BriteLin / Questa classe serve per descrivere i caratteri di un multicontatto.</remarks>
    internal class ClassMulticontatto
    {
        #region << Declarations command >>

        //Attributi 
        int m_MultiContact_id;
        string m_name;
        /// <summary>
        /// Read by ReturnIThumbImage either as an image file name, when it contains a known image
        /// extension, or else as the name of one of this multicontact's contacts.
        /// </summary>
        string m_Thumb;
        /// <summary>
        /// Number of filled slots in Contacts, which is also the index where AddContact writes the
        /// next entry.
        /// </summary>
        int m_CountContacts;
        int m_CountServices;
        #endregion << Declarations command >>

        //Metodi getting/setting
        public int MultiContact_id { get => m_MultiContact_id; set => m_MultiContact_id = value; }
        public string name { get => m_name; set=>m_name=value; }
        public string Thumb { get => m_Thumb; set=>m_Thumb=value; }
        //Array che rappresenta tutti gli account utilizzati in questo multicontatto
        public ClassContattoMC[] Contacts = new ClassContattoMC[1];
        public int CountContacts { get => m_CountContacts; set=>m_CountContacts=value; }//Definisco il numero di contatti
        /// <summary>
        /// Appends one contact entry and raises CountContacts, so the array length stays equal to
        /// the count once at least one contact is added.
        /// </summary>
        public void AddContact(int Index_id, string name, string phone, string HourCorr)
        {
            // Ids of zero or below are ignored without any signal to the caller.
            if (Index_id > 0)
            {
                // Trace: on the first add the array already has length 1, so the resize keeps it
                // and slot 0 is filled; the second add grows it to 2 and fills slot 1.
                Array.Resize(ref Contacts, CountContacts + 1);
                Contacts[CountContacts] = new ClassContattoMC();
                Contacts[CountContacts].Contact_id = Index_id;
                Contacts[CountContacts].name = name;
                Contacts[CountContacts].phone = phone;
                Contacts[CountContacts].HourCorr = HourCorr;
                CountContacts += 1;
            }
        }

        //Array che rappresenta tutti i servizi disponibili per questo multicontatto
        public ClassServizioMC[] Services = new ClassServizioMC[1];
        public int CountServices { get => m_CountServices; set => m_CountServices = value; }//Definisco il numero di servizi
        /// <summary>
        /// Appends a link from a service account to a contact id, growing Services the same way
        /// AddContact grows Contacts.
        /// </summary>
        public void AddServices(int Account_id, int Contact_id)
        {
            // Both ids must be positive; the non-short-circuit & evaluates both comparisons, which
            // makes no difference here.
            if (Account_id > 0 & Contact_id > 0)
            {
                Array.Resize(ref Services, CountServices + 1);
                Services[CountServices] = new ClassServizioMC();
                Services[CountServices].Account_id = Account_id;  
                Services[CountServices].Contact_id = Contact_id;
                CountServices += 1;
            }
        }

        /// <summary>
        /// Matches a contact by name or by phone number and hands back that contact's HourCorr;
        /// returns false with HourCorr empty when nothing matches.
        /// </summary>
        public bool SearchContact(string pname, string pnumber, out string HourCorr)
        {
            // The caller's number and each stored number pass through the same UniformPhoneNumber
            // call, so the two sides are compared in one format.
            pnumber = ClassGlobalClass.UniformPhoneNumber(pnumber);

            HourCorr = string.Empty;
            foreach (ClassContattoMC c in Contacts)
            {
                if (c != null)
                {
                    string numero = ClassGlobalClass.UniformPhoneNumber(c.phone);
                    // The name test ignores case through ToUpper; either a name match or a number
                    // match is enough, and the first such contact wins.
                    if (c.name.ToUpper() == pname.ToUpper() | numero == pnumber)
                    {
                        HourCorr = c.HourCorr;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Cache of 65x65 thumbnails keyed by contact name, filled by ReturnIThumbImageXContact.
        /// </summary>
        private ClassContactPictures[] ContactPicturesArray = new ClassContactPictures[1];
        /// <summary>
        /// Starts at 1, so slot 0 is never written and stays null; the first cached picture grows
        /// the array to length 2 and goes into slot 1.
        /// </summary>
        private int ContactPicturesArrayInd = 1;
        
        /// <summary>BriteLin/ ritorna l'immagine già memorizzata per il contatto specificato</summary>
        private IImage SearchPictureByContactInArray(string Name)
        {
            foreach (ClassContactPictures Foto in ContactPicturesArray)
            {
                if (Foto != null)
                {
                    // The name must match exactly, case included; the first cached entry with that
                    // name and a picture is returned.
                    if (Foto.Name == Name & Foto.Picture != null)
                    {
                        return Foto.Picture;
                    }
                }
            }
            return null;
        }
        /// <summary>BriteLin/ ritorna un thumbnail di immagine riferito al contatto specificato</summary>
        public IImage ReturnIThumbImageXContact(string ContactName)
        {
            // Gets a picture for one named contact: the name cache first, then the contact store,
            // then this multicontact's own thumbnail as a fallback.
            IImage ReturnValue = null;
            // With images hidden, the method skips all work and returns null.
            if (ClassConnection.gHideImages != "1")
            {
                IImage Salvata = SearchPictureByContactInArray(ContactName);
                if (Salvata != null)
                {
                    // The cached copy is already 65x65, so this yields a new 65x65 thumbnail of
                    // it.
                    Salvata.GetThumbnail(65, 65, out ReturnValue);
                    return ReturnValue;
                }
                OutlookSession session = new OutlookSession();
                //Preparo un metodo di ricerca
                PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(Microsoft.WindowsMobile.PocketOutlook.Contact))["FileAs"];
                //Scorre tutta la struttura dei multicontatti
                foreach (ClassContattoMC mc in Contacts)
                {
                    // Only entries of this multicontact whose name equals ContactName exactly are
                    // looked up in the store.
                    if (mc != null && ContactName == mc.name)
                    {
                        //Scorre tutta la collezione dei contatti cercando il contatto
                        int ContactIndex = session.Contacts.Items.Find(pd, mc.name);
                        if (ContactIndex != -1)
                        {
                            //Prendo il primo contatto estratto
                            ItemId Id = session.Contacts.Items[ContactIndex].ItemId;
                            // Any failure while reading or decoding the picture is swallowed, and
                            // the loop moves on to the next matching entry.
                            try
                            {
                                Microsoft.WindowsMobile.PocketOutlook.Contact contatto = new Microsoft.WindowsMobile.PocketOutlook.Contact(Id);
                                IImage p = null;
                                MemoryStream stream = new MemoryStream();
                                // The picture is written into memory as BMP, then decoded from
                                // that buffer; GetBuffer returns the whole backing array, so
                                // stream.Length bounds the bytes read.
                                contatto.Picture.Save(stream, ImageFormat.Bmp);
                                ImagingFactory.GetImaging().CreateImageFromBuffer(stream.GetBuffer(), (uint)stream.Length, BufferDisposalFlag.BufferDisposalFlagNone, out p);
                                if (p != null)
                                {
                                    // On this first lookup the caller gets the full decoded image;
                                    // only the cached copy is reduced to 65x65, so later calls for
                                    // the same name return the thumbnail.
                                    ReturnValue = p;

                                    //Salvo questa immagine all'interno di un array specifico, in modo tale da utilizzarlo con il prossimo contatto come thumbnail
                                    Array.Resize(ref ContactPicturesArray, ContactPicturesArrayInd + 1);
                                    // Grows the cache by one slot and fills the slot at
                                    // ContactPicturesArrayInd.
                                    ContactPicturesArray[ContactPicturesArrayInd] = new ClassContactPictures();
                                    ContactPicturesArray[ContactPicturesArrayInd].Name = ContactName;
                                    p.GetThumbnail(65, 65, out ContactPicturesArray[ContactPicturesArrayInd].Picture);
                                    ContactPicturesArrayInd = ContactPicturesArrayInd + 1;
                                    //Chiudo definitivamente
                                    p = null;
                                    stream.Dispose();
                                    session.Dispose();
                                    return ReturnValue;
                                }
                                else
                                {
                                    // A contact whose picture did not decode leaves ReturnValue
                                    // null, and the search continues with later entries.
                                    p = null;
                                    stream.Dispose();
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                session.Dispose();
                // No contact picture was found, so the multicontact's own thumbnail is returned
                // instead.
                ReturnValue = ReturnIThumbImage();
            }
            return ReturnValue;
        }

        /// <summary>BriteLin/ rappresenta il loader della thumbs</summary>
        public IImage IThumbImage = null;
        // ReturnIThumbImage() restituisce un thumbnail di immagine relativa a questo multicontatto
        public IImage ReturnIThumbImage()
        {
            // Returns a thumbnail for the whole multicontact, building IThumbImage from Thumb on
            // first use and copying from it afterwards.
            IImage ReturnValue = null;

            if (ClassConnection.gHideImages != "1")
            {
                // Once IThumbImage is set, Thumb is never read again by this method.
                if (IThumbImage == null)
                {
                    // A null or empty Thumb leaves ReturnValue null, and nothing is cached.
                    if (this.Thumb != string.Empty & this.Thumb != null)
                    {
                        // The extension check is a case-insensitive substring test, so ".jpg"
                        // anywhere in the name counts.
                        if (this.Thumb.ToLower().Contains(".jpg") | this.Thumb.ToLower().Contains(".png") | this.Thumb.ToLower().Contains(".gif") | this.Thumb.ToLower().Contains(".bmp"))
                        {
                            string Percorso = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                            // The file is looked for in Resources\ContactPictures beside the
                            // running assembly.
                            Percorso = Percorso + "\\Resources\\ContactPictures\\" + this.Thumb;

                            try
                            {
                                ImagingFactory.GetImaging().CreateImageFromFile(Percorso, out ReturnValue);
                            }
                            catch
                            {
                                // If the file cannot be loaded, null is returned and IThumbImage
                                // stays unset, so the next call tries the file again.
                                return ReturnValue;
                            }

                            // VGA screens get 65x65, others 35x35; the cached and returned
                            // thumbnails are made separately at the same size.
                            if (ClassGlobalClass.IsVga() == true)
                            {
                                ReturnValue.GetThumbnail(65, 65, out IThumbImage);
                                ReturnValue.GetThumbnail(65, 65, out ReturnValue);
                            }
                            else
                            {
                                ReturnValue.GetThumbnail(35, 35, out IThumbImage);
                                ReturnValue.GetThumbnail(35, 35, out ReturnValue);
                            }
                        }
                        else //Recupero la thumb tramite i contatti
                        {
                            // Thumb has no image extension, so it is treated as a contact name and
                            // that contact's stored picture is used.
                            OutlookSession session = new OutlookSession();
                            //Preparo un metodo di ricerca
                            PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(Microsoft.WindowsMobile.PocketOutlook.Contact))["FileAs"];
                            foreach (ClassContattoMC mc in Contacts)
                            {
                                if (mc != null)
                                {
                                    // The loop does not stop at a success, so a later entry with
                                    // the same name and a readable picture replaces the earlier
                                    // result.
                                    if (Thumb == mc.name)
                                    {
                                        int ContactIndex = session.Contacts.Items.Find(pd, mc.name);
                                        if (ContactIndex != -1)
                                        {
                                            ItemId Id = session.Contacts.Items[ContactIndex].ItemId;
                                            try
                                            {
                                                Microsoft.WindowsMobile.PocketOutlook.Contact contatto = new Microsoft.WindowsMobile.PocketOutlook.Contact(Id);
                                                MemoryStream stream = new MemoryStream();
                                                contatto.Picture.Save(stream, ImageFormat.Bmp);
                                                IImage p = null;
                                                ImagingFactory.GetImaging().CreateImageFromBuffer(stream.GetBuffer(), (uint)stream.Length, BufferDisposalFlag.BufferDisposalFlagNone, out p);
                                                if (p != null)
                                                {
                                                    if (ClassGlobalClass.IsVga() == true)
                                                    {
                                                        p.GetThumbnail(65, 65, out IThumbImage);
                                                        p.GetThumbnail(65, 65, out ReturnValue);
                                                    }
                                                    else
                                                    {
                                                        p.GetThumbnail(35, 35, out IThumbImage);
                                                        p.GetThumbnail(35, 35, out ReturnValue);
                                                    }
                                                    p = null;
                                                    stream.Dispose();
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                            session.Dispose();
                        }
                    }
                }
                else
                {
                    // Each call makes a fresh thumbnail from the cached one, sized by the current
                    // IsVga result rather than the size used when it was cached.
                    if (ClassGlobalClass.IsVga() == true)
                    {
                        IThumbImage.GetThumbnail(65, 65, out ReturnValue);
                    }
                    else
                    {
                        IThumbImage.GetThumbnail(35, 35, out ReturnValue);
                    }
                }
            }
            return ReturnValue;
        }

        
        /// <summary>
        /// Finds the phone to use for a service account: the first service with that Account_id,
        /// then the contact whose Contact_id it names, e.g. a service {Account 3, Contact 7} with a
        /// contact whose id is 7 makes account 3 return that contact's phone.
        /// </summary>
        public string ReturnNumberForSend(int ServiceAccount_id)
        {
            string ReturnValue = string.Empty;

            //Scorro i servizi
            foreach (ClassServizioMC mc in Services)
            {
                if (mc != null && mc.Account_id == ServiceAccount_id)
                {
                    //Scorro i contatti
                    foreach (ClassContattoMC mc1 in Contacts)
                    {
                        // If no contact carries the service's Contact_id, the scan continues with
                        // later services; the result is empty only when no pair matches.
                        if (mc1 != null && mc1.Contact_id == mc.Contact_id)
                        {
                            ReturnValue = mc1.phone;
                            return ReturnValue;
                        }
                    }
                }
            }
            return ReturnValue;
        }

        /// <summary>
        /// Returns the phone of the first contact whose name matches exactly, case included, unlike
        /// the case-insensitive test in SearchContact; returns empty when none matches.
        /// </summary>
        public string ReturnNumberByName(string ContactName)
        {
            string ReturnValue = string.Empty;
            foreach (ClassContattoMC child in Contacts)
            {
                if (child != null && child.name == ContactName)
                {
                    ReturnValue = child.phone;
                    return ReturnValue;
                }
            }
            return ReturnValue;
        }
    }
}
