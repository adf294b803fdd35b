/*
 * Builds and serves a course content tree from the positional JSON arrays in the server's
 * publisher data. The tree runs publisher to subject to book volume to section, with one level of
 * sub-sections. Every node is a component added to this GameObject and linked into plain lists,
 * and allSections holds the top-level sections for flat scans. The set of in-progress sections
 * lives on UserManager's current Gc record, and the static events tell listeners when that set or
 * the tree changes. RefreshPublisherData updates the in-progress set on every call but builds the
 * tree only while it is empty, so ForceRefreshAll resets first to force a full rebuild.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using BestHTTP;
using I2.Loc;
using RSG;
using SimpleJSON;
using System.Linq;

public class PublisherDataManager : Singleton<PublisherDataManager> {
    public delegate void OnDoingStatusChanged ();
    public static event OnDoingStatusChanged DoingStatusChanged;
    public delegate void OnPublisherDataUpdated ();
    public static event OnPublisherDataUpdated PublisherDataUpdated;

    List<Publisher> publishers = new List<Publisher>();
    List<Section> allSections = new List<Section>();
    
    public void ResetAll () {
        publishers.Clear ();
        allSections.Clear ();
        // The tree's nodes are components on this GameObject; the old ones go with the lists.
        foreach (var c in GetComponents<Publisher> ()) Destroy (c);
        foreach (var c in GetComponents<Subject> ()) Destroy (c);
        foreach (var c in GetComponents<BookVolume> ()) Destroy (c);
        foreach (var c in GetComponents<Section> ()) Destroy (c);
    }

    public List<Publisher> AllPublishers () {
        return publishers;
    }

    public List<Subject> GetSubjects (int publisherId) {
        // Lookups return the live list from the tree when found. When any id on the path is
        // missing, they return a new empty list, so adding to that result changes nothing in the
        // tree.
        foreach (var publisher in publishers) {
            if (publisher.id == publisherId) {
                return publisher.subjects;
            }
        }

        return new List<Subject>();
    }

    public List<BookVolume> GetBookVolumes (int publisherId, int subjectId) {
        foreach (var publisher in publishers) {
            if (publisher.id == publisherId) {
                foreach (var subject in publisher.subjects) {
                    if (subject.id == subjectId) {
                        return subject.bookVolumes;
                    }
                }
            }
        }

        return new List<BookVolume>();
    }

    public List<Section> GetSections (int publisherId, int subjectId, int bookVolumeId) {
        foreach (var publisher in publishers) {
            if (publisher.id == publisherId) {
                foreach (var subject in publisher.subjects) {
                    if (subject.id == subjectId) {
                        foreach (var bookVolume in subject.bookVolumes) {
                            if (bookVolume.id == bookVolumeId) {
                                return bookVolume.sections;
                            }
                        }
                    }
                }
            }
        }

        return new List<Section>();
    }

    public List<Section> GetDoingSections () {
    	var rlt = new List<Section>();

        // Only top-level sections and their direct sub-sections are scanned. A sub-section can be
        // listed even when its parent is not, and each parent comes before its own sub-sections.
        foreach (var section in allSections) {
            if (Singleton<UserManager>.Instance.CurrentGc().doingQuestionSetIDs.Contains(section.id)) {
                rlt.Add(section);
            }

            foreach (var subSection in section.sections){
                if (Singleton<UserManager>.Instance.CurrentGc().doingQuestionSetIDs.Contains(subSection.id)) {
                    rlt.Add(subSection);
                }
            }
        }

    	return rlt;  
    }

    public bool IsDoingSection (Section targetSection) {
        return Singleton<UserManager>.Instance.CurrentGc().doingQuestionSetIDs.Contains(targetSection.id);
    }

    public IPromise UpdateDoingSections (List<int> doingSectionIDs) {
        var req = APIContents.UpdateDoingSection (doingSectionIDs);
        // This only sends the ids. The local in-progress set and DoingStatusChanged stay as they
        // are until publisher data is parsed again.
        return Singleton<RequestManager>.Instance.DoQuery (req)
            .Then (response => {
                return Promise.Resolved();
            })
            .Catch (err => {
                throw err;
            });
    }

    public IPromise ForceRefreshAll () {
        ResetAll ();
        return RefreshPublisherData ();
    }

    public IPromise RefreshPublisherData () {
        var pData = APIContents.CoursePublisherData ();
        return Singleton<RequestManager>.Instance.DoQuery (pData)
            .Then (response => {
                return ParsePublisherData (response);
            })
            .Catch (err => {
                throw err;
            });
    }

    Section ParseSection (JSONNode sectionObj)
    {
        // Each node is a component added to this GameObject; ResetAll clears the lists and
        // destroys the components.
        var section = gameObject.AddComponent<Section> ();
        // Section arrays are positional: 0 id, 1 name, 2 number, 3 sub-section array, 4 book
        // volume id.
        section.id = Convert.ToInt32(sectionObj[0]);
        // The name is assigned through SimpleJSON's implicit string conversion, which yields the
        // bare value, unlike the ToString plus quote stripping used for the other names.
        section.name = sectionObj[1];
        section.number = Convert.ToInt32(sectionObj[2]);
        section.book_volume_id = Convert.ToInt32(sectionObj[4]);

        JSONNode secondArr = sectionObj[3];
        for (int i = 0; i < secondArr.Count; i++) {
            var innerSectionObj = secondArr[i];
            var innerSection = gameObject.AddComponent<Section>();
            innerSection.id = Convert.ToInt32(innerSectionObj[0]);
            innerSection.name = innerSectionObj[1];
            innerSection.number = Convert.ToInt32(innerSectionObj[2]);
            // Sub-sections carry no book volume id in the data, so -1 marks them; the parent's
            // publisher, subject and volume are handed to them later through
            // UpdateSubSectionParent.
            innerSection.book_volume_id = -1;

            section.sections.Add (innerSection);
        }

        return section;
    }

    BookVolume ParseBookVolume (JSONNode bookVolumeObj)
    {
        var bookVolume = gameObject.AddComponent<BookVolume>();
        bookVolume.id = Convert.ToInt32(bookVolumeObj[0]);
        // ToString on a JSON string node includes its surrounding quotes, which are stripped here;
        // year and number come from positions 2 and 3.
        bookVolume.name = bookVolumeObj[1].ToString().Replace("\"", String.Empty);
        bookVolume.year = Convert.ToInt32(bookVolumeObj[2]);
        bookVolume.number = Convert.ToInt32(bookVolumeObj[3]);

        return bookVolume;
    }

    void emitDoingStatusChanged () {
        if (DoingStatusChanged != null) {
            DoingStatusChanged ();
        }
    }

    void emitPublisherDataUpdated () {
        if (PublisherDataUpdated != null) {
            PublisherDataUpdated ();
        }
    }

    IPromise ParsePublisherData (ServerResponse response) {
        // This step runs on every response, so the question source and in-progress ids stay
        // current even when the existing tree is kept.
        return Promise.Resolved ().Then (()=>{
            int question_source = Convert.ToInt32(response.DataJSONObject()["question_source"]);
            JSONNode doing_section_ids = response.DataJSONObject()["doing_section_ids"];

            Singleton<UserManager>.Instance.CurrentGc().currentQuestionSource = question_source;
            Singleton<UserManager>.Instance.CurrentGc().RefreshDoingQuestionSetIDs(doing_section_ids);
            emitDoingStatusChanged();
        }).Then (()=>{
            // Returning here also skips PublisherDataUpdated, which fires only after a full build.
            if (publishers.Count > 0) {
                return;
            }

            publishers.Clear();
            allSections.Clear();

            var publisherArr = response.DataJSONObject()["own_publisher_data"];
            for (var i = 0; i < publisherArr.Count; i++)
            {
                var publisherObj = publisherArr[i];
                var publisher = gameObject.AddComponent<Publisher>();

                publisher.id = Convert.ToInt32(publisherObj[0]);
                // Publisher and subject arrays share the layout 0 id, 1 name, 2 child array.
                publisher.name = publisherObj[1].ToString().Replace("\"", String.Empty);

                JSONNode subjectArr = publisherObj[2];
                for (int j = 0; j < subjectArr.Count; j++) {
                    var subjectObj = subjectArr[j];
                    var subject = gameObject.AddComponent<Subject>();
                    subject.id = Convert.ToInt32(subjectObj[0]);
                    subject.name = subjectObj[1].ToString().Replace("\"", String.Empty);

                    JSONNode bookVolumeArr = subjectObj[2];
                    for (int k = 0; k < bookVolumeArr.Count; k++) {
                        var bookVolumeObj = bookVolumeArr[k];
                        var bookVolume = ParseBookVolume(bookVolumeObj);

                        // Sections sit at position 6 of a book volume array, after the four fields
                        // that ParseBookVolume reads.
                        JSONNode sectionArr = bookVolumeObj[6];
                        for (int l = 0; l < sectionArr.Count; l++) {
                            var sectionObj = sectionArr[l];
                            var section = ParseSection(sectionObj);
                            section.publisher = publisher;
                            section.subject = subject;
                            section.bookVolume = bookVolume;
                            // Sub-sections are given the same publisher, subject and volume as
                            // their parent section.
                            section.UpdateSubSectionParent (publisher, subject, bookVolume);

                            bookVolume.sections.Add (section);
                            // Only top-level sections go into allSections; sub-sections are
                            // reached through each section's sections list.
                            allSections.Add (section);
                        }

                        subject.bookVolumes.Add (bookVolume);
                    }

                    publisher.subjects.Add (subject);
                }

                publishers.Add(publisher);
            }

            emitPublisherDataUpdated();
        });
    }
}
