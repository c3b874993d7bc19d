/*
 * Sorts an Outlook mail item into voice, fax, combined or multi-fax by counting its WAV and
 * TIFF/TIF attachments, and saves the matching attachments into the user's internet cache folder
 * so callers get FileInfo objects for them. Both public paths filter attachments through
 * IsMatchFileType: GetMessageType counts only the file names, while the path methods also write
 * each match to disk. The class keeps no state beyond its extension constants, so calls can come
 * in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;
using MailItem = Microsoft.Office.Interop.Outlook.MailItem;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2010.AddIn
{
    /// <summary>
    ///     Manager attach file
    ///     (Caching file if exsits and return path of cache folder)
    /// </summary>
    public class AttachmentManager : IAttachmentManager
    {
        /// <summary>
        /// Extensions are compared as name suffixes, ignoring case; both ".tiff" and ".tif" are
        /// needed because ".tif" is not a suffix of "x.tiff".
        /// </summary>
        private const string WAV_FILE = ".wav";
        private const string TIFF_FILE = ".tiff";
        private const string TIF_FILE = ".tif";

        public List<FileInfo> GetAttachedSoundPath(object mailItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return GetSpecificAttachedFilePath(mailItem, WAV_FILE);
        }

        /// <summary>
        /// Returns one entry for each attachment ending in ".tiff" or ".tif", saved to the cache
        /// folder as in GetSpecificAttachedFilePath.
        /// </summary>
        public List<FileInfo> GetAttachedFaxPath(object mailItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return GetSpecificAttachedFilePath(mailItem, TIFF_FILE, TIF_FILE);
        }

        /// <summary>
        ///     Get message type to create correspondence information
        /// </summary>
        public MessageType GetMessageType(object mailItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Other is the result for any mix not handled below, including an object that is not a
            // MailItem, which yields two empty lists.
            var messageType = MessageType.Other;
            // Get attachment list
            var voiceFileList = GetSpecificAttachedFileName(mailItem, WAV_FILE);
            var faxFileList = GetSpecificAttachedFileName(mailItem, TIFF_FILE, TIF_FILE);

            // Only these exact counts pick a type: 1 WAV with 0 faxes is Voice, 1 with 1 is
            // VoiceWithFax, 0 with 1 is Fax, and 0 with 2 is MultitiFax. For example, 2 WAVs, or 0
            // WAVs with 3 faxes, stay Other.
            if (faxFileList != null && null != voiceFileList)
            {
                // Is voice only message
                if (voiceFileList.Count == 1 && faxFileList.Count == 0)
                {
                    messageType = MessageType.Voice;
                }
                // Is combine message
                else if (voiceFileList.Count == 1 && faxFileList.Count == 1)
                {
                    messageType = MessageType.VoiceWithFax;
                }
                // Is fax only message
                else if (voiceFileList.Count == 0 && faxFileList.Count == 1)
                {
                    messageType = MessageType.Fax;
                }
                // Is multi fax message
                else if (voiceFileList.Count == 0 && faxFileList.Count == 2)
                {
                    messageType = MessageType.MultitiFax;
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return messageType;
        }

        /// <summary>
        ///     Get attached file series
        /// </summary>
        private static List<string> GetSpecificAttachedFileName(object mailItem, params string[] fileTypeList)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // An empty list comes back when mailItem is not a MailItem or no attachment name
            // matches.
            var attachedFileList = new List<string>();

            if (null != mailItem as MailItem)
            {
                var curMail = mailItem as MailItem;

                foreach (Attachment attachment in curMail.Attachments)
                {
                    // Attachments with an empty file name are skipped before the extension test.
                    if (null != attachment && !String.IsNullOrEmpty(attachment.FileName) &&
                        IsMatchFileType(attachment.FileName, fileTypeList))
                    {
                        attachedFileList.Add(attachment.FileName);
                    }
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return attachedFileList;
        }

        /// <summary>
        ///     Get file path.
        ///     Matching attachments are saved to the cache folder
        /// </summary>
        private static List<FileInfo> GetSpecificAttachedFilePath(object mailItem, params string[] fileTypeList)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            var attachedFileList = new List<FileInfo>();

            if (null != mailItem as MailItem)
            {
                var curMail = mailItem as MailItem;

                foreach (Attachment attachment in curMail.Attachments)
                {
                    if (null != attachment && !String.IsNullOrEmpty(attachment.FileName) &&
                        IsMatchFileType(attachment.FileName, fileTypeList))
                    {
                        // The file is written under the internet cache folder with only the
                        // attachment's leaf name. Two matching attachments with the same leaf name
                        // map to the same path.
                        var tempPath = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache) + "\\" +
                                       GetLeafFileName(attachment.FileName);
                        try
                        {
                            attachment.SaveAsFile(tempPath);
                        }
                        catch (FileLoadException ex)
                        {
                            ErrorLog.Instance.Fatal(MethodBase.GetCurrentMethod(), ex.Message, ex);
                        }
                        catch (Exception e)
                        {
                            ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
                        }

                        try
                        {
                            // A FileInfo is built for the path whether or not the save above
                            // succeeded, so callers should check Exists before reading the file.
                            var fileInfo = new FileInfo(tempPath);
                            attachedFileList.Add(fileInfo);
                        }
                        catch (Exception e)
                        {
                            ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
                        }
                    }
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return attachedFileList;
        }

        private static string GetLeafFileName(string fileName)
        {
            // The text after the last '\', '/' or ':' is kept. For example, "dir\sub/a.wav" gives
            // "a.wav" and "C:x.tif" gives "x.tif". A name with no separator is returned unchanged.
            var separatorIndex = fileName.LastIndexOfAny(new[] { '\\', '/', ':' });
            return separatorIndex < 0 ? fileName : fileName.Substring(separatorIndex + 1);
        }

        /// <summary>
        /// fileName is a whole file name; a match means it ends with one of the listed extensions,
        /// e.g. "Note.WAV" matches ".wav".
        /// </summary>
        private static bool IsMatchFileType(string fileName, params string[] fileTypeList)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            var isMatch = false;

            // A null or empty file name, or a null extension list, gives false. An empty extension
            // list also gives false, since the loop never runs.
            if (!string.IsNullOrEmpty(fileName) && null != fileTypeList)
            {
                foreach (var checkFileType in fileTypeList)
                {
                    // The first matching suffix ends the search. "Fax.TIF" matches ".tif" because
                    // the comparison is ordinal and ignores case.
                    if (fileName.EndsWith(checkFileType, StringComparison.OrdinalIgnoreCase))
                    {
                        isMatch = true;
                        break;
                    }
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return isMatch;
        }
    }
}
