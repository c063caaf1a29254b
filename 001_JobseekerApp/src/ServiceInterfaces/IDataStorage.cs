/*
 * The file pickers report their choice through a CloudChooserResult callback rather than a return
 * value; LoadTemporaryFile reads a path as bytes.
 */
using System;
using JobseekerApp.Model;

namespace JobseekerApp.ServiceInterfaces
{
    public interface IDataStorage
    {
        void SelectDropboxFile(EventHandler<CloudChooserResult> callback);
        void SelectDocumentPicker(EventHandler<CloudChooserResult> callback);
        byte[] LoadTemporaryFile(string filePath);
    }
}
