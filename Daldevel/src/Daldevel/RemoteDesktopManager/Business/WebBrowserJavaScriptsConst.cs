/*
 * Holds JavaScript text for a page script that fills username, password and other fields and then
 * clicks a submit control. GeneralFunctionsHeader defines helper functions and opens a try block,
 * ScriptInitializationWithCookies loads progress flags, the Exec templates fill fields and click
 * submit, ScriptSaveStateWithCookies stores the flags, and GeneralFunctionsFooter closes the try.
 * The pieces parse only when the header comes first and the footer last, because the Exec
 * templates use flags and helpers declared earlier and the footer supplies the closing brace for
 * the header's try. Templates with {0}-style slots use doubled braces, so they must pass through
 * composite formatting, while the other pieces are used as written.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Every member is a const string, so the text is fixed at compile time and the class holds no
    /// state; all runtime state lives in the script's own flag variables.
    /// </summary>
    public static class WebBrowserJavaScriptsConst
    {
        #region public strings
        /// <summary>
        /// Closes the try opened at the end of GeneralFunctionsHeader. Any exception thrown by the
        /// joined script is passed to RDM.LogSilentError with a WebBrowser Main: prefix instead of
        /// escaping to the page. Without the header before it, this fragment starts with an
        /// unmatched closing brace.
        /// </summary>
        public const string GeneralFunctionsFooter = 
@"
}
catch(err)
{
  RDM.LogSilentError('WebBrowser Main:'+err);
}
";

        /// <summary>
        /// Declares the five progress flags that the Exec templates read. Each flag is true only
        /// when the stored cookie value equals the text 'true'; any other value gives false, so a
        /// page without these cookies starts with nothing marked done. This must follow the header
        /// and precede every Exec fragment, or those fragments reference undeclared variables.
        /// </summary>
        public const string ScriptInitializationWithCookies =
@"
var usernameSet = RDM.GetCookie('usernameSet') == 'true';
var domainSet   = RDM.GetCookie('domainSet')  == 'true';
var passwordSet = RDM.GetCookie('passwordSet') == 'true';
var submitDone  = RDM.GetCookie('submitDone')  == 'true';
var otpSet  = RDM.GetCookie('otpSet')  == 'true';
";

        /// <summary>
        /// Writes the five flags back through RDM.SetCookie after the Exec templates have run. A
        /// later run of the script reads them again in its initialization and skips any step
        /// already marked done; for example, once submitDone is stored as true, no submit control
        /// is clicked again.
        /// </summary>
        public const string ScriptSaveStateWithCookies =
@"
RDM.SetCookie('usernameSet', usernameSet);
RDM.SetCookie('domainSet', domainSet);
RDM.SetCookie('passwordSet', passwordSet);
RDM.SetCookie('submitDone', submitDone);
RDM.SetCookie('otpSet', otpSet);
";

        /// <summary>
        /// Sets one field by id or name, first in the top document and then in frames, and stops
        /// once the flag is true. The slots are {0} control id, {1} value and {3} form id, while
        /// {2} is a prefix joined to Set to form the flag name. For example, {2} = domain reads and
        /// writes domainSet. The prefix must match a flag declared in
        /// ScriptInitializationWithCookies. The values for {0}, {1} and {3} end up inside
        /// single-quoted JavaScript literals.
        /// </summary>
        public const string ExecProcessValueById =
@"
  if ({2}Set != true)
  {{
    {2}Set = ProcessValueById(document, '{0}', '{1}', '{3}')
  }}

  if ({2}Set != true)
  {{
    {2}Set = ProcessFramesValueById('{0}', '{1}', '{3}')
  }}
";

        /// <summary>
        /// Fills the username given in {0}, limited to the form id in {1}; an empty form id accepts
        /// any form. The chain tries the top document by tag name, then by class name, then the
        /// frames. Each step runs only while usernameSet is still not true, so the first success
        /// ends the chain and the flag records it.
        /// </summary>
        public const string ExecProcessUserName =
@"
  if (usernameSet != true)
  {{
      usernameSet = ProcessUserNameByTagName(document, '{0}', '{1}')
  }}

  if (usernameSet != true)
  {{
      usernameSet = ProcessUserNameByClassName(document, '{0}', '{1}')
  }}

  if (usernameSet != true)
  {{
      usernameSet = ProcessFramesUserName('{0}', '{1}')
  }}
";

        /// <summary>
        /// Runs the same three-step chain as ExecProcessUserName, but for the password field and
        /// passwordSet; {0} is the password and {1} the form id. The username and password chains
        /// are independent, so one can succeed while the other fails.
        /// </summary>
        public const string ExecProcessPassword =
@"
  if (passwordSet != true)
  {{
      passwordSet = ProcessPasswordByTagName(document, '{0}', '{1}')
  }}

  if (passwordSet != true)
  {{
      passwordSet = ProcessPasswordByClassName(document, '{0}', '{1}')
  }}

  if (passwordSet != true)
  {{
      passwordSet = ProcessFramesPassword('{0}', '{1}')
  }}
";

        /// <summary>
        /// Clicks a submit control found by id or name {0}, within form {1}. It runs only after a
        /// username or password was filled and while submitDone is false, and it tries the top
        /// document before the frames. For example, usernameSet true, passwordSet false and
        /// submitDone false still trigger the click.
        /// </summary>
        public const string ExecProcessSubmitWithId =
@"
  if ((passwordSet == true || usernameSet == true) && submitDone != true)
  {{
    submitDone = ProcessSubmitById(document, '{0}', '{1}')
  }}

  if ((passwordSet == true || usernameSet == true) && submitDone != true)
  {{
    submitDone = ProcessFramesSubmitById('{0}', '{1}')
  }}
";

        /// <summary>
        /// Searches for a submit control when no control id is given; {0} is the form id. It looks
        /// for submit-typed input elements, then button elements, in the top document, and then the
        /// same two in frames, stopping at the first click. Nothing is tried unless a username or
        /// password flag is true.
        /// </summary>
        public const string ExecProcessSubmit =
@"
  if (passwordSet == true || usernameSet == true)
  {{
    if (submitDone != true)
    {{
        submitDone = ProcessSubmitByTagName(document, 'input', '{0}')
    }}

    if (submitDone != true)
    {{
        submitDone = ProcessSubmitByTagName(document, 'button', '{0}')
    }}

    if (submitDone != true)
    {{
        submitDone = ProcessFramesSubmitByTagName('input', '{0}')
    }}

    if (submitDone != true)
    {{
        submitDone = ProcessFramesSubmitByTagName('button', '{0}')
    }}
  }}
";

        /// <summary>
        /// Defines the helpers and ends with an opening try that GeneralFunctionsFooter must close.
        /// ValidateElement accepts every element when formId is empty, rejects hidden input or span
        /// elements, and otherwise climbs the parents until it finds a form whose id or name
        /// matches case-insensitively. The username goes into the input just before a password
        /// input, when that preceding input passes validation. For inputs [text, password], the
        /// value lands in index 0, which is why those loops start at 1. Inputs without a type throw
        /// on toLowerCase and are skipped by the catch. The frame helpers search one level of
        /// frame, then iframe, documents and ignore errors per frame.
        /// </summary>
        public const string GeneralFunctionsHeader =
@"
var EMPTY_STRING = '';

var IS_DEBUG = false;

function Click(element)
{
    if(element)
    {
        var eventObj = new MouseEvent('click',
        {
            bubbles: true,
            cancelable: true
        });

        element.dispatchEvent(eventObj);
    }
}

function DebugAlert(message)
{
    if (IS_DEBUG)
    {
        alert(message);
    }
}

function ToLowerCase(item)
{
  if (item === null) { return EMPTY_STRING }

  if (item === undefined) { return EMPTY_STRING }

  return item.toLowerCase();
}

function SetElementValue(element, value)
{
  element.value = value; 
  try {element.setAttribute('value', value);} catch(err){}
  try {element.onchange();                  } catch(err){}
  element.background += '#ADD8E6';
}

function GetframeDocument(frame_object) 
{
  var frameDoc = frame_object.contentDocument ? frame_object.contentDocument : frame_object.contentWindow.document;

  if (frameDoc !== null && frameDoc !== undefined)
  {
    return frameDoc;
  }

  try
  {
    var frameDoc2 = frame_object.window.contentDocument ? frame_object.window.contentDocument : frame_object.window.document;

    if (frameDoc2 !== null && frameDoc2 !== undefined)
    {
      return frameDoc2;
    }
  }
  catch(err)
  {
  }

  return undefined;
}

function ShowAttributes(title, item)
{
  var message = EMPTY_STRING;
  for (i = 0; i < item.attributes.length; i++)
  {
    message = message + item.attributes[i].name + '=' + item.getAttribute(item.attributes[i].name) + ', ';
  }
  alert(title+' : '+message);
}

function ValidateElement(element, formId)
{
  try
  {
    if (formId == EMPTY_STRING)
    {
      return true;
    }

    if (element !== null && (ToLowerCase(element.tagName) == 'input' || ToLowerCase(element.tagName) == 'span'))
    {
      var elementType = element.getAttribute('type');
      if (ToLowerCase(elementType) == 'hidden')
      {
        return false;
      }
    }

    while (element !== null)
    {
      if ( (ToLowerCase(element.id) == ToLowerCase(formId) || ToLowerCase(element.name) == ToLowerCase(formId) )
            && ToLowerCase(element.tagName) == 'form')
      {
         return true;
      }

      element = element.parentElement;
    }
  }
  catch(err)
  {
  }

  return false;
}

function ProcessUserNameByClassName(oneDocument, usernameValue, formid)
{
  var elementsByClassName = oneDocument.getElementsByClassName('input');
  for (i = 1; i < elementsByClassName.length; i++)
  {
    try
    {
      var element = elementsByClassName[i];
      var elementType = element.getAttribute('type');

      if (elementType.toLowerCase() == 'password')
      {
        var usernamePosition = i - 1;
        if (ValidateElement(elementsByClassName[usernamePosition], formid) === true)
        {
          SetElementValue(elementsByClassName[usernamePosition], usernameValue);
          try {
            elementsByClassName[usernamePosition].dispatchEvent(new Event('input', {'bubbles': true}));
            elementsByClassName[usernamePosition].dispatchEvent(new Event('change', {'bubbles': true}));
          } catch(err) {}
          return true;
        }
      }
    }
    catch(err)
    {
      continue;
    }
  }
  return false;
}

function ProcessUserNameByTagName(oneDocument, usernameValue, formid)
{
  var elementsByTagName = oneDocument.getElementsByTagName('input');
  for (i = 1; i < elementsByTagName.length; i++)
  {
    try
    {
      var element = elementsByTagName[i];
      var elementType = element.getAttribute('type');

      if (elementType.toLowerCase() == 'password')
      {
        var usernamePosition = i - 1;
        if (ValidateElement(elementsByTagName[usernamePosition], formid) === true)
        {
          SetElementValue(elementsByTagName[usernamePosition], usernameValue);
          try {
            elementsByTagName[usernamePosition].dispatchEvent(new Event('input', {'bubbles': true}));
            elementsByTagName[usernamePosition].dispatchEvent(new Event('change', {'bubbles': true}));
          } catch(err) {}
          return true;
        }
      }
    }
    catch(err)
    {
      continue;
    }
  }
  return false;
}

function ProcessFramesPassword(passwordValue, formId)
{
  var frames = document.getElementsByTagName('frame');
  for (frameNo = 0; frameNo < frames.length; frameNo++)
  {
    try
    {
      if (ProcessPasswordByTagName(GetframeDocument(frames[frameNo]), passwordValue, formId) === true)
      {
        return true;
      }

      if (ProcessPasswordByClassName(GetframeDocument(frames[frameNo]), passwordValue, formId) === true)
      {
        return true;
      }
    }
    catch (err)
    {
    }
  }

  frames = document.getElementsByTagName('iframe');
  for (iFrameNo = 0; iFrameNo < frames.length; iFrameNo++)
  {
    try
    {
      if (ProcessPasswordByTagName(GetframeDocument(frames[iFrameNo]), passwordValue, formId) === true)
      {
        return true;
      }

      if (ProcessPasswordByClassName(GetframeDocument(frames[iFrameNo]), passwordValue, formId) === true)
      {
        return true;
      }
    }
    catch (err)
    {
    }
  }

  return false;
}

function ProcessFramesSubmitById(controlId, formid)
{
  var frames = document.getElementsByTagName('frame');
  for (frameNo = 0; frameNo < frames.length; frameNo++)
  {
    try
    {
      if (ProcessSubmitById(GetframeDocument(frames[frameNo]), controlId, formid) === true)
      {
        return true;
      }
    }
    catch (err)
    {
    }
  }

  frames = document.getElementsByTagName('iframe');
  for (iFrameNo = 0; iFrameNo < frames.length; iFrameNo++)
  {
    try
    {
      if (ProcessSubmitById(GetframeDocument(frames[iFrameNo]), controlId, formid) === true)
      {
        return true;
      }
    }
    catch (err)
    {
    }
  }

  return false;
}

function ProcessFramesSubmitByTagName(tagName, formId)
{
  var frames = document.getElementsByTagName('frame');
  for (frameNo = 0; frameNo < frames.length; frameNo++)
  {
    try
    {
      if (ProcessSubmitByTagName(GetframeDocument(frames[frameNo]), tagName, formId) === true)
      {
        return true;
      }
    }
    catch(err)
    {
    }
  }

  frames = document.getElementsByTagName('iframe');
  for (iFrameNo = 0; iFrameNo < frames.length; iFrameNo++)
  {
    try
    {
      if (ProcessSubmitByTagName(GetframeDocument(frames[iFrameNo]), tagName, formId) === true)
      {
        return true;
      }
    }
    catch(err)
    {
    }
  }

  return false;
}

function ProcessFramesUserName(usernameValue, formId)
{
  var frames = document.getElementsByTagName('frame');
  for (frameNo = 0; frameNo < frames.length; frameNo++)
  {
    try
    {
      if (ProcessUserNameByTagName(GetframeDocument(frames[frameNo]), usernameValue, formId) === true)
      {
        return true;
      }

      if (ProcessUserNameByClassName(GetframeDocument(frames[frameNo]), usernameValue, formId) === true)
      {
        return true;
      }
    }
    catch(err)
    {
    }
  }

  frames = document.getElementsByTagName('iframe');
  for (iFrameNo = 0; iFrameNo < frames.length; iFrameNo++)
  {
    try
    {
      if (ProcessUserNameByTagName(GetframeDocument(frames[iFrameNo]), usernameValue, formId) === true)
      {
        return true;
      }

      if (ProcessUserNameByClassName(GetframeDocument(frames[iFrameNo]), usernameValue, formId) === true)
      {
        return true;
      }
    }
    catch(err)
    {
    }
  }

  return false;
}

function ProcessFramesValueById(controlId, controlValue, formid)
{
  var frames = document.getElementsByTagName('frame');
  for (frameNo = 0; frameNo < frames.length; frameNo++)
  {
    try
    {
      if (ProcessValueById(GetframeDocument(frames[frameNo]), controlId, controlValue, formid) === true)
      {
        return true;
      }
    }
    catch(err)
    {
    }
  }

  frames = document.getElementsByTagName('iframe');
  for (iFrameNo = 0; iFrameNo < frames.length; iFrameNo++)
  {
    try
    {
      if (ProcessValueById(GetframeDocument(frames[iFrameNo]), controlId, controlValue, formid) === true)
      {
        return true;
      }
    }
    catch(err)
    {
    }
  }

  return false;
}

function ProcessPasswordByClassName(oneDocument, passwordValue, formid)
{
  var elementsByClassName = oneDocument.getElementsByClassName('input');     
  for (i = 0; i < elementsByClassName.length; i++)
  {
    try
    {
      var element = elementsByClassName[i];
      var elementType = element.getAttribute('type');

      if (elementType.toLowerCase() == 'password')
      {
        if (ValidateElement(element, formid) === true)
        {
          SetElementValue(element, passwordValue);
          try {
            element.dispatchEvent(new Event('input', {'bubbles': true}));
            element.dispatchEvent(new Event('change', {'bubbles': true}));
          } catch(err) {}
          return true;
        }
      }
    }
    catch(err)
    {
      continue;
    }
  }
  return false;
}

function ProcessPasswordByTagName(oneDocument, passwordValue, formid)
{
  var elementsByTagName = oneDocument.getElementsByTagName('input');
  for (i = 0; i < elementsByTagName.length; i++)
  {
    try
    {
      var element = elementsByTagName[i];
      var elementType = element.getAttribute('type');

      if (elementType.toLowerCase() == 'password')
      {
        if (ValidateElement(element, formid) === true)
        {
          SetElementValue(element, passwordValue);
          try {
            element.dispatchEvent(new Event('input', {'bubbles': true}));
            element.dispatchEvent(new Event('change', {'bubbles': true}));
          } catch(err) {}
          return true;
        }
      }
    }
    catch(err)
    {
      continue;
    }
  }
  return false;
}

function ProcessSubmitById(oneDocument, controlId, formid)
{
  if (submitDone !== true)
  {
    var id_submit = oneDocument.getElementById(controlId);
    if (id_submit !== null)
    {
      Click(id_submit);
      return true;
    }
  }

  if (submitDone !== true)
  {
    var names_submit = oneDocument.getElementsByName(controlId);
    if (names_submit !== null)
    {
      for (i = 0; i < names_submit.length; i++)
      {
        if (ValidateElement(names_submit[i], formid) === true)
        {
          Click(names_submit[i]);
          return true;
        }
      }
    }
  }
  
  return false;
}

function ProcessSubmitByTagName(oneDocument, tagName, formid)
{
  var elementsByTagName = oneDocument.getElementsByTagName(tagName);    
  for (elementNo = 0; elementNo < elementsByTagName.length; elementNo++)
  {
    try
    {
      var element = elementsByTagName[elementNo];
      var elementType = element.getAttribute('type');
      if (elementType.toLowerCase() == 'submit')
      {
        if (ValidateElement(element, formid) === true)
        {
          Click(element);
          return true;
        }
      }
    }
    catch(err)
    {
      continue;
    }
  }
  return false;
}

function ProcessValueById(oneDocument, controlId, controlValue, formid)
{
  try
  {
    var elementById;
    if (formid == EMPTY_STRING)
    {
      elementById = oneDocument.getElementById(controlId); 
    }
    else
    {
      elementById = oneDocument.forms[formid][controlId]; 
    }

    if (elementById !== null) 
    {
      if (ValidateElement(elementById, formid) === true)
      {
        SetElementValue(elementById, controlValue);
        try {
          elementById.dispatchEvent(new Event('input', {'bubbles': true}));
          elementById.dispatchEvent(new Event('change', {'bubbles': true}));
        } catch(err) {}
        return true;
      }
    }
  }
  catch(err)
  {
  }

  try
  {
    var elementNames = oneDocument.getElementsByName(controlId); 
    if (elementNames === null)  
    {
       return false;
    }

    for (i = 0; i < elementNames.length; i++)
    {
      var elementName = elementNames[i];
      if (ValidateElement(elementName, formid) === true)
      {
        SetElementValue(elementName, controlValue);
        try {
          elementName.dispatchEvent(new Event('input', {'bubbles': true}));
          elementName.dispatchEvent(new Event('change', {'bubbles': true}));
        } catch(err) {}
        return true;
      }
    }

  }
  catch(err)
  {
  }

  return false;
}

try
{
";

        #endregion public strings
    }
}
