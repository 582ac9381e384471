/*
 * Stand-in for the desktop's opener (xdg-open) and the mail client behind it: outside programs that the program
 * reaches through Process.Start with the shell (a shell start of a non-executable goes to the xdg-open on PATH):
 * the mailto: path of e-mail (MainFrame.GUI.cs SendEmailUsingMailto), "view file" and "open folder".
 * Built with gcc (by MapiStandIn.csproj) as stubs/xdg-open in the program's folder; put that folder first on PATH.
 * Note: Mono 6.8 here does not run the opener for a shell start (checked: it finds xdg-open on PATH and still fails
 * with "Cannot find the specified file"); it is reached where a program starts xdg-open itself.
 *  - mailto:TO?subject=..&body=..&Attach=PATH : the message is recorded as one file
 *    (To, Subject, Attachment, the attachment's size as the client finds the file -- "none" when it is not
 *    there --, then the body; %XX escapes decoded) in the folder named by SCANTOPDF_MAIL_FOLDER.
 *  - anything else (a file or folder path, a URL): one line "open <argument>" is appended to the file named by
 *    SCANTOPDF_OPEN_LOG.
 * Exit status 0 when recorded, 1 when the variable is not set or the record cannot be written.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <unistd.h>
#include <sys/stat.h>
#include <ctype.h>

static void decode(char *s)
{
    char *d = s;
    while (*s) {
        if (*s == '%' && isxdigit((unsigned char)s[1]) && isxdigit((unsigned char)s[2])) {
            char hex[3] = { s[1], s[2], 0 };
            *d++ = (char)strtol(hex, NULL, 16);
            s += 3;
        } else *d++ = *s++;
    }
    *d = 0;
}

static int record_mail(const char *uri)
{
    const char *folder = getenv("SCANTOPDF_MAIL_FOLDER");
    char *copy = strdup(uri + 7), *query, *param, *save = NULL;
    char *to = copy, *subject = "", *body = "", *attach = "";
    char path[4096], size[32] = "none";
    static int n = 0;
    struct stat st;
    FILE *fp;
    if (folder == NULL || *folder == 0) { fprintf(stderr, "xdg-open stand-in: SCANTOPDF_MAIL_FOLDER is not set\n"); return 1; }
    query = strchr(copy, '?');
    if (query) {
        *query++ = 0;
        for (param = strtok_r(query, "&", &save); param; param = strtok_r(NULL, "&", &save)) {
            char *eq = strchr(param, '=');
            if (!eq) continue;
            *eq = 0;
            decode(eq + 1);
            if (!strcasecmp(param, "subject")) subject = eq + 1;
            else if (!strcasecmp(param, "body")) body = eq + 1;
            else if (!strcasecmp(param, "attach") || !strcasecmp(param, "attachment")) attach = eq + 1;
        }
    }
    decode(to);
    if (*attach && stat(attach, &st) == 0) snprintf(size, sizeof size, "%lld bytes", (long long)st.st_size);
    do snprintf(path, sizeof path, "%s/message-%ld-%d-%d.txt", folder, (long)time(NULL), (int)getpid(), n++);
    while (access(path, F_OK) == 0);
    fp = fopen(path, "w");
    if (fp == NULL) { perror(path); return 1; }
    fprintf(fp, "To: %s\nSubject: %s\nAttachment: %s\nAttachment size: %s\n\n%s\n", to, subject, attach, size, body);
    fclose(fp);
    free(copy);
    return 0;
}

int main(int argc, char **argv)
{
    const char *log;
    FILE *fp;
    if (argc < 2) { fprintf(stderr, "usage: xdg-open { file | URL }\n"); return 1; }
    if (!strncasecmp(argv[1], "mailto:", 7)) return record_mail(argv[1]);
    log = getenv("SCANTOPDF_OPEN_LOG");
    if (log == NULL || *log == 0) { fprintf(stderr, "xdg-open stand-in: SCANTOPDF_OPEN_LOG is not set\n"); return 1; }
    fp = fopen(log, "a");
    if (fp == NULL) { perror(log); return 1; }
    fprintf(fp, "open %s\n", argv[1]);
    fclose(fp);
    return 0;
}
