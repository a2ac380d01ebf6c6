/*
 * Stand-in for the Windows print spooler (winspool.drv: OpenPrinterA, EnumFormsA, ClosePrinter) and for the two
 * kernel32.dll string calls PrinterFunction makes on the form names it gets back (lstrlenA, lstrcpyA).
 * Mono maps both libraries here (PrinterFunction.dll.config).
 *
 * The printers and their paper forms come from a plain text settings file named by the environment variable
 * WINSPOOL_PRINTERS, read again on every OpenPrinterA:
 *
 *   ; comment
 *   [printer name]
 *   form name = width, height        (thousandths of a millimetre, as EnumForms reports them)
 *
 * EnumFormsA level 1 writes one FORM_INFO_1 per form (Flags, pName, Size, ImageableArea, laid out for this
 * process's pointer size), followed by the names that pName points at, all inside the caller's buffer.
 */
#include <ctype.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INVALID_LEVEL 124
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PRINTER_NAME 1801

typedef struct { uint32_t Flags; char *pName; int32_t cx, cy, left, top, right, bottom; } FORM_INFO_1;
struct form { char *name; int cx, cy; };
struct printer { int open, count; struct form *forms; };

static struct printer *printers;
static int nprinters;

static char *trim(char *s)
{
	char *e;
	while (isspace((unsigned char)*s)) s++;
	e = s + strlen(s);
	while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
	return s;
}

/* Reads the forms of the printer named name into p; 0 when the file or the printer is not there. */
static int load_printer(const char *name, struct printer *p)
{
	const char *path = getenv("WINSPOOL_PRINTERS");
	char line[1024], *s, *eq;
	int found = 0, in = 0, cx, cy;
	FILE *f;

	if (path == NULL || (f = fopen(path, "r")) == NULL) return 0;
	while (fgets(line, sizeof line, f) != NULL) {
		s = trim(line);
		if (*s == '[' && s[strlen(s) - 1] == ']') {
			s[strlen(s) - 1] = 0;
			in = strcasecmp(trim(s + 1), name) == 0;
			found |= in;
		} else if (in && (eq = strchr(s, '=')) != NULL && sscanf(eq + 1, " %d , %d", &cx, &cy) == 2) {
			*eq = 0;
			p->forms = realloc(p->forms, (p->count + 1) * sizeof(struct form));
			p->forms[p->count].name = strdup(trim(s));
			p->forms[p->count].cx = cx;
			p->forms[p->count].cy = cy;
			p->count++;
		}
	}
	fclose(f);
	return found;
}

static struct printer *printer_of(intptr_t h)
{
	if (h < 1 || h > nprinters || !printers[h - 1].open) return NULL;
	return &printers[h - 1];
}

static void release(struct printer *p)
{
	int i;
	for (i = 0; i < p->count; i++) free(p->forms[i].name);
	free(p->forms);
	memset(p, 0, sizeof *p);
}

int ClosePrinter(intptr_t hPrinter)
{
	struct printer *p = printer_of(hPrinter);
	if (p == NULL) { errno = ERROR_INVALID_HANDLE; return 0; }
	release(p);
	return 1;
}

int OpenPrinterA(const char *pPrinterName, intptr_t *phPrinter, void *pDefault)
{
	int slot;
	for (slot = 0; slot < nprinters && printers[slot].open; slot++)
		;
	if (slot == nprinters) {
		printers = realloc(printers, (nprinters + 1) * sizeof(struct printer));
		memset(&printers[nprinters++], 0, sizeof(struct printer));
	}
	if (pPrinterName == NULL || !load_printer(pPrinterName, &printers[slot])) {
		release(&printers[slot]);
		errno = ERROR_INVALID_PRINTER_NAME;
		return 0;
	}
	printers[slot].open = 1;
	*phPrinter = slot + 1;
	return 1;
}

int EnumFormsA(intptr_t hPrinter, int Level, void *pForm, int cbBuf, int *pcbNeeded, int *pcReturned)
{
	struct printer *p = printer_of(hPrinter);
	FORM_INFO_1 *f = pForm;
	char *name;
	int i;

	*pcReturned = 0;
	if (p == NULL) { errno = ERROR_INVALID_HANDLE; return 0; }
	if (Level != 1) { errno = ERROR_INVALID_LEVEL; return 0; }
	*pcbNeeded = p->count * (int)sizeof(FORM_INFO_1);
	for (i = 0; i < p->count; i++) *pcbNeeded += (int)strlen(p->forms[i].name) + 1;
	if (cbBuf < *pcbNeeded) { errno = ERROR_INSUFFICIENT_BUFFER; return 0; }
	name = (char *)(f + p->count);
	for (i = 0; i < p->count; i++) {
		f[i].Flags = 0; /* FORM_USER */
		f[i].pName = strcpy(name, p->forms[i].name);
		name += strlen(name) + 1;
		f[i].cx = f[i].right = p->forms[i].cx;
		f[i].cy = f[i].bottom = p->forms[i].cy;
		f[i].left = f[i].top = 0;
	}
	*pcReturned = p->count;
	return 1;
}

int lstrlenA(const char *lpString)
{
	return lpString != NULL ? (int)strlen(lpString) : 0;
}

char *lstrcpyA(char *lpString1, const char *lpString2)
{
	return strcpy(lpString1, lpString2);
}
