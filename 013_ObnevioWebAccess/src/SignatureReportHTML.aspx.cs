/*
 * Builds an HTML signature-validation report for the documents in the session's validation list
 * and writes it straight to the response. OnLoad reads a key and a repository name from the query
 * string and checks the key against the session. Under the session's cache lock it then calls
 * GenerateReportFromList, which emits one block per document and calls GeneratesSignaturesSections
 * for each. That method loads the entry, follows a shortcut to its target, and calls
 * GenerateSignatureNode for every signature. Each signature node sizes its image through
 * GetEffectiveWidthHeight and GetResizedWidthHeight, overlays a status icon and lists the
 * signature's details.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common.Imaging;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using System.Text;
using System.IO;
using System.Drawing;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess
{
    /// <summary>
    /// Page that renders the report as hand-built markup in OnLoad and ends the response there, so
    /// nothing else is rendered after it.
    /// </summary>
    public class SignatureReportHTML : WebAccessPage
    {
        /// <summary>
        /// Bounding box in pixels for a signature image, a 2:1 shape. It is also the size used when
        /// the image bytes cannot be read. The 192 matches the fixed width of the image cell in
        /// GenerateSignatureNode.
        /// </summary>
        private const int MAX_WIDTH = 192;
        /// <summary>
        /// Height limit of the same box. GetResizedWidthHeight compares an image's width-to-height
        /// ratio against MAX_WIDTH / MAX_HEIGHT, which is 2.0.
        /// </summary>
        private const int MAX_HEIGHT = 96;

        /// <summary>
        /// Inline data URI for the icon overlaid on a signature image whose verification status is
        /// Success.
        /// </summary>
        private const string VALID_ICON_SRC = "data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAADAAAAAwCAYAAABXAvmHAAAACXBIWXMAAA7DAAAOwwHHb6hkAAAL/UlEQVRoge2ae4xc1X3HP+feO6/dnX14d2H9wF57cTEKBJJQCG+IaROSChKR5tEQ5aGkUpoIJaRJIFKURGqkCpq0palAoo1oSh4uAVqo5IYG7BSLuAbiNTYLwWvDPmzvrnd3dnbncV/nnPxxH3PvzKwDhjR/pEc6mpnro3u+3+/vec4a/n/8bod4vS/49MNn5/rWy/cq17xOaPNcKcU6ocx1Womc9EFr7SglZzXquC/lUaX8x5xK9sffv/mw8zsl8LXRsy/3XOM2ITPXmhnRaVpgmGCaAgwwDNASfA+kB74DrgNOTWNXla1wn5I4f3PfB6Z2/p8S+Mozw5cJlb/LMqy35TvAygbAtRIoBVoDOgCvNGgVzsR36UG9CtUS2I77oivrt/7oY5OnReRVE/izfxsoDm/pu1vL7Ic7i8LIdSZBBeAhBJ4AjFqdiNZQXYLySa08Vd85M1H6yBPfXCy/4QRu2b1pS0dH4T8KBeu8fCcIg0DldqorjSNrOH4Nx7fxpYfnO0il0EqgtYGlcxhkMMmRMzqxdAcrJSiXnInyfHn7zttnj7xhBG57ZstVhp9/MN9lDBSKSRVD1UNFHWlTdRep+8tIKQNiKm2h6LdqsgbKJG92o1fW4CxblWpt+eZHbp1+JHj76yDw5aeHrxdu50NdfSKf6wg30wnVJXjKYcmZwfYrMbhTgU8CVzLxXQm0BrnSiVE9w3ed2if+80vHfgio0yLwl3uH32qqjt1dPUYxAB9sEKmupGbZm6PiLqCUTivbBFw1g0/FiYifR+tqZVDLfY5aMW984lsz/30qEma7hx/+0UCxt7tnd2e3eWauA3ST6r70WbCnqHnlWPHfqHq0po3qWqYJmhlwvLrl+vp6y8jcv/SyV1mNgNHu4Vkb++7JF8zhfIcIwMhAA+2D7dvM1Y5i+1WUDN0gngIlBTJ83nYqUOG61DPVWKMVFLoFIlfv77/Y+wFQeNUWuPWp4WtxC3cU+w2hSZhcgiPrzNdfQSp5atVlwk2a/T5ymaaUmg5sgdYCKydYXpSb1mwVR+dH9aF2rmQ1PxBu7s7OXsNAhKqHBcmXLgv1SaRUTZuLWL1VgelA9ei5rFlkxs9l0NpKqXiI2uA4Sqs4HkjEWrHfECtKfQN4FFhoJpGywOd/PvyOjFG4rWuNiFUPipBmvj6B67sNkAk3iHxYNYGPgSfAaw3ixa1cveHjXHnhuzireB7TC0eomfPBmsQ6rcHKCOyq7ulcK6ZKY/o5wF/dAn72i7legfbT1bPszOF4dkLV1VNj0h3iIE1mnxc28+5Nn+Xtl1zG0NAQudwfsunIFh549tu8oP+rURTDCo6GfJeBN6Q/AzwIOEkrxEH8p98fLCIz11gZkJFLSHB8mxVnIQwwgUyong7MYErZCNIoHqL13uF1bB/6Cy65+FKGhobo6uoil8txwbaL+Ow770jESUNApQS5vIG29NbiFrEVyCU1jwmsXd91nZUxOoRIu0TZnkNK3Ta7xIqnnou2WcV9pZ/Luj7J5ZdeGYM3jGB70zTp7C7EYkSxpXVoQQFWVlj9bxY3AF0k6ldMQPnmDWamkT1UqH7draRTXpPq0k8AD1VvTo/udA9v4aO844p3snbtWorFYgxeCEHZnmfH/jtbXDTpplZWkBvgGqAnibsRA9I83zAC94l8tmKXkMnskqyYqxWkpM8rkAtF3mR/kOv/6L1s2LCB7u7uFHhX2tz71O3sPrIjUFxBlL5RobNrMC2ByLIB6AWyQD1FQEtjvWE2QCgFFXc5nR6bUmOU9lLZJ0FELufZNPce/uRdH2Djxo309vZimiZCiJjAff/7DXaN72i4SxTEiYkOzhwYFIE+IN9KQImeiL1S4Ph1pC/bFhpvag1dc28mm8tSHTqE3XmipZ+RlSxnTm7nxutuZtOmTS3gAf5131/x74fuBiVi1SMMNBEQhgFCZoHuZCA3XEibWTSxy9ScSjpQQ4DuVB9nl97P9stvYHBwkCOzB3l04g6WOw/HG0rbon/iKm66+lOMjIzQ19eHZVkp5R8+8F12jP5tTLyd6gEpkfiOAXQAmRYCUfBF3x3fbhAIlXFnu9i48B7++Ir3MTIyQk9PD5s3b2awby3fe/rLlLrG0FpQeOkC3nfFpznnnHMYGBggk4n3QwjBrpce4P5n/hpfeo33t6jesAoJUqH/xwU4jmbfV670G4B9z40zifSD/N8z+Xauu+gmhoeH6e7uxjRNTNPkovMu45ar76a3dD6Zw9u48cLPsG3bNvr7+8lmsynln554jH/e+zUqznKq4qYTRVMBbLiWDkVvzULSVxUljUJkAU/6jWIUvmDkjLcwMjJCb29vyiW01mzbcj5ffff9zM3OMjAwyODgIPl8HiFEPMdO7OWePbdxcuV4Q2lOoTqNTyU16HQbkSLg+3LG96xBi8gCutFOhJllPvM8pmmSy+XQ4e7JoNx41kbWr1uPUipWPpqvLIzxj09+ieml8bhFSPk+IvG9lYD0NfjUCHqh1lbCtf3Dnh2mxjZtgFIw0fUzHj7491QqlRhYRCKa2WyWfD6PaZrxv82tTHPX7i9weO5Aa8rViYqbnCkSAt8Fvy4WABeQLQRqS+5O106erow4iKPK6muPPcvf494nv8piaQHDMDAMI0UksgyAYRhUnCW+8/jnOHjiF226zVMAT4DXgOcoapP6eaAGeC0Eju6t7HLqypFesIHQVqOfiXsbgZKKveUf8g8/v4WZk8fRWqcskJy+8rhr1608O/VECjivUnUdxYTS+I5Wi6P6ILBM0JGmCRx6aOl4versd+sarcEgmwAvSB7qlYKD1Z/y7cf/nMkTR2MSze50z//czq7DPzlt1Qnj0akptCPm3bJeAEqAHeFOHmj0wLkZWeztvDGTF3i+S92toZUITma6cUqKAC14Uxya3Mdw8UIG+4YQQsQu9U97vs5DB+5GK50oSKIN2HDzGLhI/I7c26c0ymP1Y/og8CuCk5luJsDEL6rTI9f2fDCTsXoM06Bil9vn4zB7KCUo+7OMTu1hMDPMmu4BFJKf/PK77Pjl3+FJNwbVLjXGnxHBhOoRfqcq8Sp65dij6kHgSDir0drkiUwDlennl+7MXDh0V/dAXqBMlJKxYg0LpN1gzj3Kt/Z8CP3k6qkxAtZe9TTwJKJ6yad8QDwRus4xoNJ4Q+u1irPv3pMPLS9WDtgrgkKmO+X3keqrHdwbs6F6BLo5SHUiSJtVj2a97KNdY2Z+n9oPHAdmSQQwtF6raMA/OV49sO6CnpuyVi5X9ZcSqqdb3tMpSPwm1cNhr0jcivImH9D3KYdp4BAwRSKFtiMAoJxlVdeWV+rb0LvdU46hhN8AlZgRgEYbkPb1GFwqu7T39eRwqgp7ydcLT4kHa1P6CDBGELwrzcvbEdCAuzDuzFhFyZoz+y+u2EvCyIjfiupp8AK7IqmXfFbGxE8Xn1WjwDhwkMB9JE2j7d0oQa/hzL1QnySjvM7Bwltt1zatbAhCJRRtlxpTJNqr3gxeI7DLPs6yr8qj4pH5vWoUmAAOAJMELUTLWI0ABE1TfXHcPuYucaJjvfE2X8mcmYny9BunutaC+pKHV1HO7GP8oDymD4egD9BIm22j5VQEIAiYSnXOny+/qMY6N4pttiPXIARmppVA/PEaVHcqksqci6yImVd+rP7FOckJ4GgIfpymtPlaCeiQxIpv6/L8fvWc0KJi9bDZdVUeDYYlEJxa9Zb0rsCtKeolD6+qquX9Yufxnepx7TEPvAQ8B7wcglecYrzaP/IJgpuAIeAPgJHBS42res/lSqPAkJkVhpUxMCwRzNA60fA9jfI10tP4rkI6WmtXzJdf0Pvm96oxgg5zjsBdXgJmCPqdVZV/rQSikSG4l9kAbAbWGxkGzrjCuKRjndhqdug+TAoInU/nd+EghS3rlGrH9NGTe9So8nBD4EsEFfZlYDr8ncr1byQBCKp3juB+ZghYB5xBcGNWIDh0Z0mfXRVBUnDDWQfKBKofJ1C8RNPF7W+LQDORLoK7mjUE1ikSXH100IgxGYKuEhSjJWCRoLevnA7waLzu/ysRDpNA9TwBqQztLeARgLVpOhr+3o5fA0WBxu4RfHrJAAAAAElFTkSuQmCC";
        /// <summary>
        /// Inline data URI for the icon overlaid on a signature image with any other verification
        /// status.
        /// </summary>
        private const string INVALID_ICON_SRC = "data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAADAAAAAwCAYAAABXAvmHAAAACXBIWXMAAA7DAAAOwwHHb6hkAAANWElEQVRoge2aW4wcVX7Gf+dUdXXPxTPjsT32+H7DgA22YcbGS4DYDmAI2X2IdpMNXhJFucA6kSIlYt9yEYkgWgUURRFCu7BKoiQPG3YDy2LDhnsAO4DBXl8WjI0N9vg64xnPrburzjn/PJyq7uqZscGWkpWiHKnVVdVV5e/7zve/nDOG/x8/36Gu9MEXeucUjQRXKc38gnIPqKBws0BRlApElBbAOXGCWCfE2GRn2ejHndAXKnvoa3tPV38uBLavmx85Ub8VBtzRFPGrQRgEzZGiVBAUIIDDHzgBI2AcVBLFWFVIjJXxijxjjLwI/OM3DvRV/tcI7Oid+5uiw9/taFW3thQ1xVAINFgLFpAUtBNPRKgfZ9/GQSWG8Yrj/JjsFJM89dsfnv5eevv/DIEdPbOvFx091taiN7Y1qbBY8A8659XOg3bir0l2nrsntRUosAIVA6Pj2OFR95Yx5T++/+P+3ZdLIPhc8OsX3FuIgn/rbAtXdbaiw8CDs+mnAVwefO03hSiFU8qfo3CicCiUVhQjpXWgFxmn7729vfnsjvOje7mM2bgkgedWz97W2ho9NadDNzUXQVxd1Qxg5nlx4FT6GyCiPEFrMXEVmxhskmASg00MxhhMYjHGUAiFqFSIkOArNxcL5f+4ML7ri5K4KIHnVs/+w2lt0d93tWsCXQeW2aUGXiaQEbDGYOIYG1excRWTJDXA1liMtVhrPSljSIzFmgStHYEq3L6hWIhfGSnvTLW5fAIvrp+3taW19GRXuyJQkz0+6VsUVgRrLEmljIljnLNYJ1gnOFFYvG1Epd+plSx+powVxBk0Bu305t4oHHh9LN79eSQmEXjxxq5VQVT4/uwO3RSqnM/J+7pRfZsYTFzFVCsecH6mnM9Q2Tuy65Y0jvCB7VBYCyjQgaASNi7RvP1e1X7GJewUTrzgwuLfTW8JOkMtJDa9lp8B4OVhzXHVyuIgYQNDmKSKE6+0/260Wkb+uAnYozsoFkKui8/T7pJUiPQ5PGEURE26aV4S/Q1UNwMXLjYTDTOwo3fuH01rib7Z3gzWTfB6qtiTgyXOrryNqzduoX39Jg6dPc+cwb40u0xIrSlwC3yUhLw5r5eVW77Cqjt+hbGF1zL+8T6KJm54LstwOoBA9JxVoW7aWU5eB5JLEtjR2zVbgsJjM9v0bJVaR3K2MQ6+N1RC92zm1ltvZe3ataxYsYIFN93G+8f66DhzFCveCtkzWar92IS8u/gmNt11N+vXr2fVqlVcd8ONlOcv5+Q7bxIl1Ukp2AJKg1ToDpS88Unizkw1CzUCvzan/evTpxV+rymaIq87eHUkoP+6X+SWW25h9erVdHd309raSmtrK903bOC9I5/RfvoT72+VzqCCQ3HIe4vWs/HOu+jt7eWqq66io6ODpqYmFixZxnDLdEbefrmWmiUlLuILXoBqN7FceD82/wVM6p80wPM9szsLod5ailQduEtflFrp00IH119/PVdffTWzZs2iUCh4BYKAGTNmcMeDD3F07Z0+ozjfA30Uh+xe4pXv6elh6dKlNDU1obVGa00URay/85drQmUzZnPxQ0ExO9RfXheFVzNFzGqAsgvnRFGwKQrEezH3kuyFy8OYjo4O2tvba+CVUiilaiS2PPgQn97gSRw2BXYvXMfGO7fQ09PDsmXLauCV8h2M1pqk/8xF07TPSkJbMVjRpPUKoIUJ7U8A8OvdLb/UXIq+Woq8cvkgzF7YJRX6hsvMXnsTra2tBEFQA6KUQmvtbdF7M7s+Pc3xOSv40qbNrF27dkrwSikqQ+d59Vv3M3buTD1Np+izZhBAjOJCYvsOJvZ9YCT3kydw34K2J9pbg4UqbQUaqq2AKIUpV2g/eZijQ6N0rlxLqVSaBEhrTbFYZGnvBpZdcy2LFy9m4cKFNDc3o7VumLXqhUFe2LaV/oM/rXevItg0TLNgBsDBNMvcNyrJ08AgPsYh85RT4TVaNabOegpVtd7FAdP/84e8I3DT/X/CjBkzCMOwgUShUGD69Om0tbURBAFhGE6p/I4/+AbnDuytZzpXr1UZeEnBo4WSUrOA6UCRXDBrPNgiE6puFlQGfANmLVYEQZj2xg/Z9Z3HGBgYwFpbUzUDGYYhpVKJQqEwCXz1wiDbt23l7IE9ucZQakQyG0mu1Dv/sAa60jiggYCgg0zxbAVl0izkjCWJYx8bzs+SOKHp1R+w67t/y9DQEMaYBpAXO06Gh9ieKo9LWwjxiUOyNJpZCKmdK0ChFNAKRJMIOEFZyVlIBJe+wFqHtRYnCtOQ5oTope/zwuOPMTQ01DATU4F3ScLTv/M1zu77wL83H2tStw6kJBzozEb1eNBMyEIZgdQykhaRtBo6wSSmsQnLTfEnpsChoTH6+/trBDLA2ciIFIpFgpU31upKpjA58IKfXURQ6XUlDagnrSA9ASdiaz2MeBtlaicGmy1OcgQOm5D3l/Ry7boNRFFEEAQNgPMzkIrIPd/6M+ymL2MkZw/JKZzahdy17Lwe4lPMgHHifO9e93l2bMTVjjOvHjYhe5euZ/Ndd7NmzRq6u7sbslF+FvJEmpub+fqfP4zcdk99dVebUY9YUuuo9FM/FqYaPohFTGIbPVmLBSu1DtEJHDEhe5auY9OWu+jp6WH58uW0tLTUss2l4iAMQ2bOnMl9f/Vt3KZ76nle6p9sa6YOjlxzdBEC1SQ5Fpv6vXkSWdCKwBEbsneZV35ie5BXXpybVKmz7yAIaiTYfA8iCp16XuEVD6QOXqXBUbb2Qo5ubQQA61pLhbaoeHdUaKzE4vDLQ4FTJuC9VPne3t5J4DO1K0OD/Pj3f4PTfX10XrOqoRbke6empiaWb/gF9h86BMeOgNRbY10jIAQKTAJvlqsvHbHuIHAUv8Cpz8CphJ8mxsdAVsxq2SIlc6A0g3W33MqaNWsuDn7wPM8/cC9nP3iXD594lB99+y9rxW7iCIKArq4uvvqnD3nVqQe0EkE5IRTQzp8fc3ICGAXiSRYarYwfHxge31c1umERU6uUDppLRebPn8+8efOmBF8eHGD7N7fSv28P4gRnHcNP/zPPP/pIQ5qdOBMzOjvR1G0T4K0UpOBEYCBxJ4ed9APngPFJBP5pYPxE39Doc5Vqo+rZBpR1worhM4wPnKuly4nKv7jtPgb27605VKW5fuzf/5Xtjz7CwMAAxpiGWVBKceBf/iHN+T4OgvSjUnDOwMHE7Dvl3Cl8I9ewl1pD014Kh7vDaEtLKWjPNmYFEGNw1lFwlvJH+1ErVjNr7tyatyuD53nhga2c27fH5+2sEKZKKoH4Z/v5dHCI+Tf0NLTVu7/zOG8//Be+UKXBrFPgWkChOFM2516oxC8Pw2HgCDDExHYa4HDFjK1tipa0FaKeMEwrJeCcwyUGlKJQLXP63beJp8+irbOTkWNHeO3BbQ3KZ6lwYiWND+7j6OkzzFi6HG0S9jz1BDsfycCDRggmWKmawP5Kdffb1r0DHAI+mzgD+apWABY/vGj2j7s7SisKkd8mEWuIR0YRperxketZak1XTvk8GdJnSDtOLbl/uEa2rnxmnaqFvrI5+ddj5e/i1X8Hn4Eadify2yoC2GbcyMKgeGchCgKlBJzCWYNzDkl3HGrAsqqTu6ZzyjdU0FTZTHF/b131WvAq//tI1dlnK5VnTjn5NFX/EyYE8EQCAOZQ1ZydEwYtXUGpNwh9G26deBuh6n1Jlu4mvlHn+hkkbYUbwWcWyVJn9nt2PprAG5XqT15L7N5U9YNAP5faVkmHA5IPxivHukQ6u4JoVRhplMITSMHrtM1oaLQUKEUto2j8eXZdq9Tfuk5Gq3rRyoCMxMKb5eorz8TJLuAksB84zhRbKlMRAL/ejPeUq5/MENrmFIorwygEcdjEL1wkBa/SVJPNgk6FV6LqlsqUT0nojKhK2wfl17UCDMfCW5XqKz+Ik7eAM8ABvP8bFvKfR0Dw1a6yt1I9Og1VmEmwMggijYv96idTl7xd6gGZt0W+nw9q9/hPmBIqWxiOxb5WiX/ybDXZBZzF2+ZD4DwX2Re9GIEMUhUY21+uHh+Ok4FZKljYHBTaxRpyvVutZ88asSyz5P3dcC5CoJW3oYPxGPoq5uSz5cqPXk/MwVT5g8DPgAFyOxCXQ4CUdRUYPZGY/jdGxw60iFIFp1tLQlveEhnobGQq17xOzvMorBWqRjhWlpO7q/GuJ8vV7aecnMF7/gBe+QH8nsIlxxf5I18AdAALgOVtWi+9vRRtXBboa7qLwRKtNUEAgfa+zi9aM3s58QukxADO0RfbYx8n7vBLcbxnRGQUX1378JX2s/T8kspfDgHwApaAmSmRBR1aLVoQBIs6lZ75pVJwc4cOupTWStLArC9WfPUYNvbcm7Hd2e/syAnrBi6IDAPDwGngBD7T9ANlLuH5KyWQjRBoTonMBbqBTvxeTQt+00lf5NnMkuP4tngQb5mTeLuM8QUsM3FcyX81yGKyBWgH2vAWm5UeT9pBTofFK34OD34YvzAZxwOfMk1+ETBXOvIFtEh9BrLEkx9Zs5HNQIX6n86uCPj/mfHfVIkkWaW3Po4AAAAASUVORK5CYII=";

        /// <summary>
        /// Style sheet written into the head of the report. Its class names match those emitted by
        /// the generator methods below. The First and Last rules adjust the top and bottom borders
        /// of the first and last signature in a section.
        /// </summary>
        private const string STYLE_OUTER = @"<STYLE type=""text/css"">
            .NameRow { font-size:1.5em ; font-weight:bold ; background-color:#F7F7F7; border-bottom:solid 1px #D6D6D6; padding-left: 5px; }
            .Row .RowHeader { font-weight:bold; display:inline-block; width : 180px; }
            .SectionHeader {
                font-size:1.2em; font-weight:bold;
            }
            .PathRow , .PathRow , .ValidSignaturesRow , .InvalidSignaturesRow , .SignaturesSection , .ValidationTimeRow {
                margin-left: 25px;
            }
            .Signature { padding-left: 15px; padding-bottom:5px; padding-top:5px; border-bottom:solid 1px #D6D6D6; }
        	
            .PathRow { margin-top:10px; }
            .ValidationTimeRow { margin-bottom:10px; }
        	
            .SignedDocument { margin-bottom: 15px; border:solid 1px #D6D6D6; }

            .Signature.First { border-top:solid 1px #D6D6D6; }
            .Signature.Last { border-bottom:solid 0px #D6D6D6 !important; }

            .InvalidReasonRow .RowData { color : Red; }
            
            BODY { padding-left:30px;padding-top:30px; }
        </STYLE>";
        /// <summary>
        /// Value of the "k" query parameter. OnLoad refuses to build the report unless it equals
        /// session.ValidationKey.
        /// </summary>
        private int m_reportKey;
        /// <summary>
        /// Value of the "r" query parameter, used to look up the repository whose entries and
        /// signatures are read.
        /// </summary>
        private string m_repositoryName;
        protected HtmlForm form1;

        /// <summary>
        /// Does all the work of the page: it looks up the repository, checks the key, writes the
        /// full HTML document and ends the response.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // int.Parse throws if "k" is missing or not a whole number, so such a request fails
            // before the session or repository is touched.
            m_reportKey = int.Parse(Request["k"]);
            m_repositoryName = Request["r"];

            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase db = session.ConnectionManager.GetRepositoryByName(m_repositoryName);
            Obnevio.WebAccess.Common.UserSettings.UserSettings userSetting = session.ConnectionManager.GetUserSettings(db);
            // Stores "0" under this user setting and persists it with Update before any report
            // output is produced.
            userSetting["[Settings]CreateReportOptionsStyle"] = "0";
            userSetting.Update();

            // Discards anything already buffered so the response holds only the markup written
            // below.
            Response.Clear();
            ConnectionManager.GetConnectionManager(HttpContext.Current.Session);

            // Checked before any markup is written, so a wrong key produces only the localized
            // error and no report.
            if (session.ValidationKey != m_reportKey) {
                throw new Exception(StringTable.GetString("ERROR_KEY_MISMATCH"));
            }
            // The validation list is read while holding this lock, so other code locking the same
            // object cannot change the list in the middle of the report.
            lock (session.ValidationListCacheLock)
            {
                // The page title is empty. The body direction comes from the string table, so
                // right-to-left languages render the rows mirrored.
                Response.Write("<html><head><title>" + "" + "</title>"+STYLE_OUTER+"</head><body dir=\"" + StringTable.GetString("_DIRECTION") + "\">");
                Response.Write(GenerateReportFromList(db, session.ValidationSignedDocumentsList));
                Response.Write("</body></html>");
            }
            // Stops request processing here, so the page's normal rendering adds nothing after the
            // written markup. In ASP.NET this is done by raising a thread abort.
            Response.End();
        }

        /// <summary>
        /// Concatenates one SignedDocument block per list item in list order and returns an empty
        /// string for an empty list. Each block holds the name, path, signature counts and
        /// validation time, followed by the signatures section.
        /// </summary>
        protected string GenerateReportFromList(LFDatabase db, List<ValidateDocumentGridItem> items) {
            StringBuilder builder = new StringBuilder();

            foreach (ValidateDocumentGridItem docItem in items) {

                List<string> subBuilder = new List<string>();

                // Name and path are HTML-encoded because they come from repository data. The
                // counts and formatted time further down are inserted as they are.
                subBuilder.Add(String.Format("<div class=\"{0} Row\"><span class=\"RowData\">{1}</span></div>", "NameRow", HttpUtility.HtmlEncode(docItem.DocumentName)));
                subBuilder.Add(String.Format("<div class=\"{0} Row\"><span class=\"RowHeader\">{1}</span><span class=\"RowData\">{2}</span></div>", "PathRow", "Path:", HttpUtility.HtmlEncode(docItem.DocumentPath)));

                subBuilder.Add(String.Format("<div class=\"{0} Row\"><span class=\"RowHeader\">{1}</span><span class=\"RowData\">{2}</span></div>", "ValidSignaturesRow", StringTable.GetString("VALID_SIGNATURES_PROMPT"), docItem.ValidSignatureCount));
                subBuilder.Add(String.Format("<div class=\"{0} Row\"><span class=\"RowHeader\">{1}</span><span class=\"RowData\">{2}</span></div>", "InvalidSignaturesRow", StringTable.GetString("INVALID_SIGNATURES_PROMPT"), docItem.InvalidSignatureCount));
                subBuilder.Add(String.Format("<div class=\"{0} Row\"><span class=\"RowHeader\">{1}</span><span class=\"RowData\">{2}</span></div>", "ValidationTimeRow", StringTable.GetString("VALIDATION_TIME_PROMPT"), DateTimeUtil.GetShortDateTimeString(docItem.ValidationTime)));
                // Adds an empty string when the item has no signatures, so the document block then
                // ends at the validation-time row.
                subBuilder.Add(GeneratesSignaturesSections(db, docItem));


                // Joins the rows with spaces, which has no effect on how the block-level divs are
                // laid out.
                String ret = String.Join(" ", subBuilder.ToArray());

                // The docid_ prefix plus the entry ID gives each document block a distinct element
                // id, provided the IDs in the list differ.
                String node = String.Format("<div class=\"SignedDocument\" id=\"docid_{0}\">{1}</div>", docItem.ID, ret);
                builder.Append(node);

            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns the section that lists every signature on the item's document. It returns an
        /// empty string for a null item, for zero valid and zero invalid counts, or when the entry
        /// is not a document.
        /// </summary>
        protected string GeneratesSignaturesSections(LFDatabase db, ValidateDocumentGridItem item) {
            StringBuilder builder = new StringBuilder();

            // Checked first so that items with no signatures never cause a repository lookup.
            if (item == null || (item.InvalidSignatureCount == 0 && item.ValidSignatureCount == 0)) { return ""; }

            ILFEntry entry = db.GetEntryByID(item.ID);
            // A shortcut is replaced by the entry it points to, so the report shows the target
            // document's signatures.
            if (entry.EntryType == ILFEntryType.ShortcutType)
            {
                entry = (entry as ILFShortcut).EntryReferenced;
            }

            LFDocument d = entry as LFDocument;

            // Entries that are not documents, including a shortcut target that is not one, yield
            // no section.
            if (d == null) { return ""; }

            LFDocumentSignatureCollection sigs = d.GetSignatures((Document_Signature_Property)8191);

            List<string> subBuilder = new List<string>();

            // The collection is indexed from 1 to Count and walked backwards, so signatures appear
            // in reverse collection order. With Count 3 the order is 3 (flagged first), 2, then 1
            // (flagged last). With Count 1 the single node gets both flags.
            for (int i = sigs.Count; i >= 1; i--)
            {
                LFDocumentSignature sig = sigs[i];
                subBuilder.Add(GenerateSignatureNode(sig, db, i == sigs.Count, i == 1));
            }
            String ret = String.Join(" ", subBuilder.ToArray());

            builder.Append(String.Format("<div class=\"{0}\"><div class=\"SectionHeader\">{1}</div>{2}</div>", "SignaturesSection", StringTable.GetString("SIGNATURES"), ret));

            return builder.ToString();
        }

        /// <summary>
        /// Builds the markup for one signature: a table whose left cell holds the image with its
        /// status icon and whose right cell holds the detail rows. isFirst and isLast only add CSS
        /// classes.
        /// </summary>
        private string GenerateSignatureNode(LFDocumentSignature sig, LFDatabase db, Boolean isFirst, Boolean isLast) {
            WACertificateInfo certInfo = null;
            // Any failure while reading certificate details is swallowed. certInfo then stays null
            // and the signer shows as UNKNOWN_SIGNER.
            try
            {
                certInfo = new WACertificateInfo(sig, db);
            }
            catch (Exception)
            {
            }

            String name = StringTable.GetString("UNKNOWN_SIGNER");
            if (certInfo != null && !String.IsNullOrEmpty(certInfo.IssuedToName)) {
                name = HttpUtility.HtmlEncode(certInfo.IssuedToName);
            }

            // The version row is shown only for versions of 1 or more. A value of 0 or less leaves
            // the string empty, and the row is skipped further down.
            String version = "";
            if (sig.DocumentVersion >= 1)
            {
                int versionInt = sig.DocumentVersion;
                version = versionInt.ToString();
            }

            String noImageTxt = StringTable.GetString("NO_IMAGE");
            // When the signature has no image, a generated bitmap carrying the localized NO_IMAGE
            // text is shown in its place.
            byte[] imageToDisplay = (byte[])sig.Image ?? NoSignatureImageHandler.GetNoImageBitmapBytes(noImageTxt, false);

            int effHeight, effWidth;
            // The out parameters come in height-then-width order, the reverse of how the results
            // are used below.
            GetEffectiveWidthHeight(imageToDisplay, out effHeight, out effWidth);

            string data = Convert.ToBase64String(imageToDisplay);
            // An empty byte array gives an empty src, so only the alt text, the signer name, is
            // shown.
            string src = imageToDisplay == null || imageToDisplay.Length == 0 ? "" : string.Format("data:image/png;base64,{0}", data);
            string alt = name;
            // Only a Success status counts as valid. Every other status selects the invalid icon
            // and adds the invalid-reason row.
            SignatureStatus signatureStatus = WACertificateInfo.GetSignatureStatus(sig, db, false);
            Boolean sigValid = signatureStatus.Status == WACertificateInfo.VerificationResultEnum.Success;

            // The relative positioning makes the absolutely positioned status icon sit relative to
            // the image rather than to the page.
            String imageBorderDiv = "<div style=\"position:relative\" align=\"left\">";
            String closeDiv = "</div>";

            String iconSrc = sigValid ? VALID_ICON_SRC : INVALID_ICON_SRC;
            
            // The image gets a 1-pixel border only when the signature carries its own image. The
            // generated placeholder gets none. Width and height are the scaled display size.
            String imageTag = String.Format("<img border=\"{4}\" src=\"{0}\" alt=\"{1}\" style=\"width:{2}px;height:{3}px\">", src, alt, effWidth, effHeight, sig.Image == null ? "0" : "1");
            // The 24x24 icon sits over the image's lower left corner. With effHeight 96 its top is
            // at 78, so it spans 78 to 102, running 6px below the image and 8px to the left of it.
            String iconTag = String.Format("<img style=\"POSITION: absolute; WIDTH: 24px; HEIGHT: 24px; left:{0}px;top:{1}px\" src=\"{2}\">", -8, effHeight - 18, iconSrc);
            String divTag = String.Format("{0}{1}{2}{3}", imageBorderDiv, imageTag, iconTag, closeDiv);

            // Either string may be empty. The countersignature rows further down are added only
            // when their string has content.
            String counterSigs = WACertificateInfo.GetCounterSignaturesString(sig, db);
            String signedBy = WACertificateInfo.GetSignedBySignaturesString(sig,db);

            List<String> subBuilder = new List<string>();

            subBuilder.Add(String.Format("<div class=\"{0} Row\"><span class=\"RowHeader\">{1}</span><span class=\"RowData\">{2}</span></div>", "SignedByRow", StringTable.GetString("SIGNED_BY_PROMPT"), name));
            subBuilder.Add(String.Format("<div class=\"{0} Row\"><span class=\"RowHeader\">{1}</span><span class=\"RowData\">{2}</span></div>", "SignedOnRow", StringTable.GetString("SIGNED_DATE_TIME_PROMPT"), DateTimeUtil.GetShortDateLongTimeString(sig.Timestamp)));
            // The reason text is HTML-encoded here. The signer name was already encoded when it
            // was chosen above.
            subBuilder.Add(String.Format("<div class=\"{0} Row\"><span class=\"RowHeader\">{1}</span><span class=\"RowData\">{2}</span></div>", "SigningReasonRow", StringTable.GetString("REASON_PROMPT"), HttpUtility.HtmlEncode(sig.Comments)));
            if (!String.IsNullOrEmpty(version))
            {
                subBuilder.Add(String.Format("<div class=\"{0} Row\"><span class=\"RowHeader\">{1}</span><span class=\"RowData\">{2}</span></div>", "SignedVersionRow", StringTable.GetString("SIGNED_VERSION_PROMPT"), version));
            }
            subBuilder.Add(String.Format("<div class=\"{0} Row\"><span class=\"RowHeader\">{1}</span><span class=\"RowData\">{2}</span></div>", "CertThumbprintRow", StringTable.GetString("CERTIFICATE_THUMBPRINT_PROMPT"), sig.SigningCertificateThumbprint));
            if (!String.IsNullOrEmpty(counterSigs))
            {
                subBuilder.Add(String.Format("<div class=\"{0} Row\"><span class=\"RowHeader\">{1}</span><span class=\"RowData\">{2}</span></div>", "CounterSignRow", StringTable.GetString("COUNTERSIGNATURES"), counterSigs));
            }
            if (!String.IsNullOrEmpty(signedBy))
            {
                subBuilder.Add(String.Format("<div class=\"{0} Row\"><span class=\"RowHeader\">{1}</span><span class=\"RowData\">{2}</span></div>", "CounterSignByRow", StringTable.GetString("SIGNATURES_COUNTERSIGNED_BY_PROMPT"), signedBy));
            }
            if (!sigValid)
            {
                subBuilder.Add(String.Format("<div class=\"{0} Row\"><span class=\"RowHeader\">{1}</span><span class=\"RowData\">{2}</span></div>", "InvalidReasonRow", StringTable.GetString("INVALID_REASON_PROMPT"), signatureStatus.ValidationMessage));
            }

            String detailsTag = String.Join(" ", subBuilder.ToArray());
            // The image cell has a fixed width of 192, equal to MAX_WIDTH, so the detail columns
            // line up whatever the scaled width of each image.
            String rootTag = String.Format("<table><tr><td width=\"192\">{0}</td><td style=\"padding-left:10px\">{1}</td></tr></table>", divTag, detailsTag);

            // Produces classes such as "Signature Last First" for a single signature, "Signature
            // First" for the top one and "Signature  " for middle ones. The sigid_ prefix gives
            // each node an id from its SignatureID.
            String outerNode = String.Format("<div id=\"sigid_{0}\" class=\"Signature {2}\">{1}</div>", sig.SignatureID, rootTag, (isLast ? "Last" : "") + " " + (isFirst ? "First" : ""));
            return outerNode;
        }

        /// <summary>
        /// Returns a KeyValuePair whose Key is the effective width after resizing an image of the given width and height.
        /// Its Value is the effective height after resizing.
        /// </summary>
        public static KeyValuePair<int, int> GetResizedWidthHeight(int width, int height)
        {
            // An image strictly below both limits keeps its size and is never enlarged, and 0x0
            // returns here unchanged. An image exactly at one limit still takes the scaling path;
            // for example, 192x50 comes out as 192x50.
            if (height < MAX_HEIGHT && width < MAX_WIDTH)
            {
                return new KeyValuePair<int, int>(width, height);
            }

            // Compares the image's shape with the 2:1 box to find which side reaches its limit
            // first. For 400x100 the ratio 4 is at least 2, so the result is 192 wide and 100
            // times 0.48, or 48, high. For 100x200 the ratio is 0.5, so the result is 48 by 96.
            // Integer casts drop any fraction.
            float ratio = (width + 0.0f) / height;
            float wideRatio = MAX_WIDTH / (MAX_HEIGHT + 0.0f);
            if (ratio >= wideRatio)
            {
                float widthRatio = MAX_WIDTH / (width + 0.0f);
                int scaledHeight = (int)(widthRatio * height);

                return new KeyValuePair<int, int>(MAX_WIDTH, scaledHeight);
            }
            else
            {
                float heightRatio = MAX_HEIGHT / (height + 0.0f);
                int scaledWidth = (int)(heightRatio * width);

                return new KeyValuePair<int, int>(scaledWidth, MAX_HEIGHT);
            }
        }

        /// <summary>
        /// Fills the display size for raw image bytes, starting from the full 192x96 box. That
        /// default stays in place for null or empty data and for anything the decoder rejects,
        /// since every exception is swallowed.
        /// </summary>
        private static void GetEffectiveWidthHeight(byte[] imageRawData, out int effHeight, out int effWidth)
        {
            effWidth = MAX_WIDTH;
            effHeight = MAX_HEIGHT;

            try
            {
                if (imageRawData != null && imageRawData.Length > 0)
                {
                    MemoryStream ms = new MemoryStream(imageRawData);
                    // Image.FromStream throws for data that is not a readable image. The catch
                    // below turns that into the default size.
                    Image displayImg = Image.FromStream(ms);
                    KeyValuePair<int, int> widthHeight = GetResizedWidthHeight(displayImg.Width, displayImg.Height);
                    effWidth = widthHeight.Key;
                    effHeight = widthHeight.Value;
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
