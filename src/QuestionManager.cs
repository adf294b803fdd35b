/*
 * Stores question data from server responses in local ORM tables and turns questions and their
 * explanations into HTML written to fixed temporary file paths. SaveQuestionsToSQLite keeps the
 * question rows, and SaveQuestionInfoModels sends each block of type-specific info to its matching
 * table by numeric type key. RenderQuestion later reads those rows back by q_info_id and picks a
 * renderer. ShowExplanation asks the server for an explanation and writes it either from a fetched
 * URL or from locally built HTML. The class also holds a cached answer order that callers set,
 * read and reset.
 */
using System.Collections.Generic;
using System;
using SimpleJSON;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using RSG;
using System.IO;
using BestHTTP;
using Valderix.Exceptions;

public class QuestionManager : Singleton<QuestionManager>
{
    #region Const
    /// <summary>
    /// Passed as the show-answer flag, so explanations are written to the explanation file path
    /// rather than the question one.
    /// </summary>
    private const bool SHOW_ANSWER = true;
    #endregion

    #region Variables
    /// <summary>
    /// Answer order cached by callers; null after ResetRandomSelectionSeed.
    /// </summary>
    private Dictionary<string, string> _reArrangedSelections;
    #endregion

    #region Save Local Methods
    /// <summary>
    /// Errors are only logged. The list returned is empty if deserializing fails, and is the
    /// deserialized list if a later step fails, whether or not it was saved.
    /// </summary>
    public List<Question> SaveQuestionsToSQLite(string jsonArrayString)
    {
        List<Question> qs = new List<Question>();

        try
        {
            qs = ORMModel<Question>.DeserializeArrayFromString(jsonArrayString);

            // Parse the original jsonArrayString again, cuz the json String in the JSON tag should not be List<Question>
            var jsonQs = JSON.Parse(jsonArrayString);
            for (int i = 0; i < jsonQs.Count; i++)
            {
                // Each raw entry is matched to its deserialized question by id, and its ques_text
                // url is copied to PdfUrl; entries without a match are skipped.
                Question q = FindQuestionByID(qs, Convert.ToInt32((string)jsonQs[i]["id"])) ;
                if (q == null)
                    continue;
                q.PdfUrl = jsonQs[i]["ques_text"]["url"];
            }

            ORMModel<Question>.Create(qs, false);
        }
        catch (Exception e)
        {
            Debug.LogError("SaveQuestionsToLocal:" + e.ToString());
        }

        return qs;
    }

    /// <summary>
    /// Like the other info savers, this logs failures and returns an empty list if deserializing
    /// fails.
    /// </summary>
    public List<QuestionChoice> SaveQuestionChoicesToSQLite(string jsonArrayString)
    {
        List<QuestionChoice> qChoices = new List<QuestionChoice>();

        try
        {
            qChoices = ORMModel<QuestionChoice>.DeserializeArrayFromString(jsonArrayString);

            ORMModel<QuestionChoice>.SaveAll(qChoices);
        }
        catch (Exception e)
        {
            Debug.LogError("SaveQuestionChoicesToSQLite:" + e.ToString());
        }

        return qChoices;
    }

    public List<QuestionBasic> SaveQuestionBasicToSQLite(string jsonArrayString)
    {
        List<QuestionBasic> qBasic = new List<QuestionBasic>();

        try
        {
            qBasic = ORMModel<QuestionBasic>.DeserializeArrayFromString(jsonArrayString);

            ORMModel<QuestionBasic>.SaveAll(qBasic);
        }
        catch (Exception e)
        {
            Debug.LogError("SaveQuestionBasicToSQLite:" + e.ToString());
        }

        return qBasic;
    }

    public List<QuestionFillin> SaveQuestionFillinToSQLite(string jsonArrayString)
    {
        List<QuestionFillin> qFillin = new List<QuestionFillin>();

        try
        {
            qFillin = ORMModel<QuestionFillin>.DeserializeArrayFromString(jsonArrayString);

            ORMModel<QuestionFillin>.SaveAll(qFillin);
        }
        catch (Exception e)
        {
            Debug.LogError("SaveQuestionFillinToSQLite:" + e.ToString());
        }

        return qFillin;
    }

    /// <summary>
    /// Keys are question type ids written as strings. A key that isn't a number throws from
    /// Convert.ToInt32, and keys for other types are passed over without being saved.
    /// </summary>
    public void SaveQuestionInfoModels(JSONNode qInfoObj)
    {
        //Question info is a json object
        var qInfo = JsonReader.Deserialize<Dictionary<string, object>>(qInfoObj.ToString());
        foreach (var key in qInfo.Keys)
        {
            switch (Convert.ToInt32(key))
            {
            case QuestionTypes.CHOICE:
                SaveQuestionChoicesToSQLite(qInfoObj[key].ToString());
                break;
            case QuestionTypes.BASIC:
                SaveQuestionBasicToSQLite(qInfoObj[key].ToString());
                break;
            case QuestionTypes.FILL_IN:
                SaveQuestionFillinToSQLite(qInfoObj[key].ToString());                
                break;
            }
        }
    }

    /// <summary>
    /// Any key outside the three storable types, including ones not listed, makes the result false;
    /// an empty info object gives true.
    /// </summary>
    public bool IsQuestionInfoModelsSupported(JSONNode qInfoObj)
    {
        var qInfo = JsonReader.Deserialize<Dictionary<string, object>>(qInfoObj.ToString());
        var isSupported = true;
        foreach (var key in qInfo.Keys)
        {
            switch (Convert.ToInt32(key))
            {
            case QuestionTypes.CHOICE: // break not needed
            case QuestionTypes.BASIC:
            case QuestionTypes.FILL_IN:
                break;
            case QuestionTypes.PDF:
            case QuestionTypes.PICTURE:
            case QuestionTypes.MATCH:
                // these types are not supported
            default:
                isSupported = false;
                break;
            }
        }
        return isSupported;
    }
    #endregion


    #region Show Methods
    /// <summary>
    /// Resolves only after the explanation file is written; a failed request rejects it, a failed
    /// URL fetch leaves it neither resolved nor rejected.
    /// </summary>
    public Promise ShowExplanation(Question q)
    {
        return new Promise((resolved, rejected) => {
            var req = APIQuestions.Explanation(q.id);
            Singleton<RequestManager>.Instance.DoQuery(req).Then( response => {

                var partialName = (string) response.DataJSONObject()["partial_name"];

                // A PDF explanation is fetched from its file URL; every other kind is built as
                // HTML from the local part of the response.
                if (partialName == Question.EXPLANATION_Q_TYPE_PDF)
                {
                    var urlStr = (string) response.DataJSONObject()["local"]["file_url"];
                    this.ShowQuestionFromUrl(urlStr, SHOW_ANSWER)
                    .Then( () => {
                        resolved();
                    });

                } else
                {
                    var html = parseExplanationToHtml(response.DataJSONObject());
                    this.ShowQuestionFromHtmlText(html, SHOW_ANSWER)
                    .Then( () => {
                        resolved();
                    });
                }
            }).Catch(rejected);

        });

    }


    // Currently, only Show Question from local data
    private string parseExplanationToHtml(JSONNode data)
    {
        // Spelling bee and unrecognized partial names leave the result as an empty string.
        string html = String.Empty;
        var partialName = (string) data["partial_name"];
        var local = data["local"];

        switch (partialName)
        {
        case Question.EXPLANATION_Q_TYPE_QUESTION_CHOICE:
            var qc = QuestionChoice.NewFromExplanation(local["choice_q"]);
            html = RendererQChoice.GenerateHtml(qc, SHOW_ANSWER);
            break;

        case Question.EXPLANATION_Q_TYPE_TRUE_FALSE:
            var qTrueOrFalse = QuestionBasic.NewFromExplanation(local);
            html = RendererQBasic.GenerateHtml(qTrueOrFalse, SHOW_ANSWER);
            break;

        case Question.EXPLANATION_Q_TYPE_FILL_IN:
            var qFill = QuestionFillin.NewFromExplanation(local);
            html = RendererQFillin.GenerateHtml(qFill, SHOW_ANSWER);
            break;

        case Question.EXPLANATION_Q_TYPE_SPELLING_BEES:
            break;
        }

        return html;
    }

	/// <summary>
	/// randomSelection is not used by this method.
	/// </summary>
	public IPromise RenderQuestion(Question q, bool randomSelection)
    {
        // Choice, fill-in and basic questions are rendered from their stored info row. A PDF
        // question leaves html empty, and any other type is loaded from PdfUrl instead.
        var promise = new Promise((resolved, rejected) => {

            bool hasRendered = false;
            string html = string.Empty;

            switch(q.ques_type_id)
            {
            case QuestionTypes.CHOICE:
                html = RendererQChoice.GenerateHtml(ORMModel<QuestionChoice>.FindByID(q.q_info_id), false);
                break;
            case QuestionTypes.FILL_IN:
                html = RendererQFillin.GenerateHtml(ORMModel<QuestionFillin>.FindByID(q.q_info_id), false);
                break;
            case QuestionTypes.BASIC:
                html = RendererQBasic.GenerateHtml(ORMModel<QuestionBasic>.FindByID(q.q_info_id), false);
                break;
            case QuestionTypes.PDF:
                //Do nothing
                break;
            default:
                hasRendered = true;
                break;
            }

            // Here hasRendered means the question comes ready-made from its URL.
            if (hasRendered)
            {
                // show the rendered file
                ShowQuestionFromUrl(q.PdfUrl)
                .Then( () =>
                   {
                           resolved();
                   });
            }
            else
            {
                ShowQuestionFromHtmlText(html)
                .Then( () => {
                        resolved();
                    });
            }

        });

        return promise;
    }


    /// <summary>
    /// Writes synchronously and returns a promise that is already resolved.
    /// </summary>
    private IPromise ShowQuestionFromHtmlText(string htmlText, bool isShowAnswer = false)
    {
        WriteHtmlTextToTmpFile(htmlText, isShowAnswer);
        return Promise.Resolved();
    }

    private IPromise ShowQuestionFromUrl(string url, bool isShowAnswer = false)
    {
        // With no URL, a short notice is written to the question file rather than the explanation
        // file, because the show-answer flag isn't passed on.
        if (url == null)
        {
            ShowQuestionFromHtmlText("Cannot Open URL!");
            return Promise.Resolved();
        }

        return new Promise( (resolved, rejected) => {
            // On success the response body is written as it is; a failed response rejects with a
            // localized message.
            OnRequestFinishedDelegate callback = (request, response) =>
                {
                    if (response.IsSuccess)
                    {
                        WriteHtmlTextToTmpFile(response.DataAsText, isShowAnswer);
                        resolved ();
                    }
                    else
                    {
                        rejected (new Exception (I2.Loc.ScriptLocalization.Get("QuestionManager/Error/CannotGetQUrl", false)));
                    }
                };

            HTTPRequest request = new HTTPRequest(new Uri(url), callback);
            request.Send();
        });
    }

    /// <summary>
    /// Overwrites the whole file each time, so only the latest question and the latest explanation
    /// are kept.
    /// </summary>
    private void WriteHtmlTextToTmpFile(string htmlText, bool isShowAnswer = false)
    {
        if (isShowAnswer)
        {
            File.WriteAllText (PreferenceManager.QExplanationTmpHtmlPath, htmlText);
        }
        else
        {
            File.WriteAllText (PreferenceManager.QuestionTmpHtmlPath, htmlText);
        }
    }

    /// <summary>
    /// Linear search that returns the first question with the id, or null.
    /// </summary>
    private Question FindQuestionByID(List<Question> questions, int id)
    {
        foreach (var q in questions)
        {
            if (q.id == id)
            {
                return q;
            }
        }
        return null;
    }
    #endregion

    #region Answer Shuffle
    public Dictionary<string, string> GetCachedOrder()
    {
        return _reArrangedSelections;
    }

    public void SetCachedOrder(Dictionary<string, string> cache)
    {
        _reArrangedSelections = cache;
    }

    public void ResetRandomSelectionSeed()
    {
        // Returns the cache to null, the same state as before any SetCachedOrder.
        _reArrangedSelections = null;
    }
    #endregion
}
