/*
 * Enumerations shared by the service proxy and its specification types, each serialized by member
 * name in the service's XML namespace.
 */
namespace DataDownloadCS.DownloadService {
    
    
    /// <summary>
    /// The download client keeps polling only while the state is Pending or InProcess, and treats
    /// only CompletedSuccess as success.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public enum JobState {
        Loading,
        Pending,
        InProcess,
        CompletedSuccess,
        CompletedPartialSuccess,
        CompletedInvalid,
        CompletedFailure,
        Expired,
    }
    
    /// <summary>
    /// These are the only two environments that the client's /environment option accepts, compared
    /// without case.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public enum LocationDataEnvironment {
        Staging,
        Service,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public enum GeocodingLevel {
        Street,
        PostalCode,
        City,
        Subdivision,
        CountryRegion,
    }
    
    /// <summary>
    /// The client's /fileFormat values are these member names compared without case. AccessXml2003,
    /// the first member, is the format sent when no format is given.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public enum FileFormat {
        AccessXml2003,
        AccessXml2002,
        TabDelimitedTextLatin1,
        PipeDelimitedTextLatin1,
        CommaDelimitedTextLatin1,
        TabDelimitedTextUTF8,
        PipeDelimitedTextUTF8,
        CommaDelimitedTextUTF8,
    }
}
